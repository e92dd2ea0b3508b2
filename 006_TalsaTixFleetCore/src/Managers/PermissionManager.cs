using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TalsaTix.Fleet.Core.Helpers.Dictionary;
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Fleet.WebApi.Client;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// Each overload awaits the task and returns its value unchanged; the extra arguments do not
    /// affect the result.
    /// </summary>
    internal static class PermissionManagerExtensions
    {
        /// <summary>
        /// These separator constants are not referenced by any of the methods in this class.
        /// </summary>
        private const string LINE_ENDING = "===================================================================================================";
        private const string SECTION_ENDING = "---------------------------------------------------------------------------------------------------";

        internal static async Task<Dictionary<int, List<long>>> LogPermissionRequest(this Task<Dictionary<int, List<long>>> returnedPermissions)
        {
            var permissions = await returnedPermissions;
            return permissions;
        }

        internal static async Task<Dictionary<int, bool>> LogPermissionRequest(this Task<Dictionary<int, bool>> returnedPermissions, long groupId)
        {
            var permissions = await returnedPermissions;
            return permissions;
        }

        internal static async Task<Dictionary<long, bool>> LogPermissionRequest(this Task<Dictionary<long, bool>> returnedPermissions, int permissionId)
        {
            var permissions = await returnedPermissions;
            return permissions;
        }

        internal static async Task<bool> LogPermissionRequest(this Task<bool> returnedPermissions, int permissionId, long groupId)
        {
            var hasPermission = await returnedPermissions;
            return hasPermission;
        }

        /// <summary>
        /// Synchronous counterpart used by AuthorizeByPermissionId; it returns its input unchanged.
        /// </summary>
        internal static bool LogPermissionRequest(this bool returnedPermissions, int permissionId, bool isLight)
        {
            return returnedPermissions;
        }
    }

    /// <summary>
    /// Permissions manager.
    /// </summary>
    public class PermissionManager : BaseManager, IPermissionManager
    {
        #region Private members

        private readonly IDataController _dataContext;
        private readonly ITalsaTixFleetMobileApiClient _apiClient;
        /// <summary>
        /// Exposed through GlobalPermissions; nothing in this class writes to it, so its contents
        /// depend on whoever holds the reference.
        /// </summary>
        private readonly ObservableDictionary<int, bool> _globalPermissions = new ObservableDictionary<int, bool>();

        #endregion

        #region Constructors
        public PermissionManager(IDataController dataContext, IAuthenticationManager authManager, ITalsaTixFleetMobileApiClient apiClient)
            : base(authManager)
        {
            _dataContext = dataContext;
            _apiClient = apiClient;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Authorizes the by group ids async.
        /// </summary>
        /// <returns>The by group ids async.</returns>
        /// <param name="permissionIds">Permission identifiers.</param>
        /// <param name="groupIds">Group identifiers.</param>
        public Task<Dictionary<int, List<long>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds)
        {
            // Error handling wraps the data call first and the pass-through is chained on the
            // resulting task, so the pass-through receives whatever CheckForErrorsAsync yields.
            return CheckForErrorsAsync(() => _dataContext.AuthorizeByGroupIdsAsync(permissionIds, groupIds),
                                          LanguageResolver.PermissionFetchError).LogPermissionRequest();
        }

        /// <summary>
        /// Authorizes the by permission ids and group async.
        /// </summary>
        /// <returns>The by permission ids and group async.</returns>
        /// <param name="permissionIds">Permission identifiers.</param>
        /// <param name="groupId">Group identifier.</param>
        public Task<Dictionary<int, bool>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId)
        {
            return CheckForErrorsAsync(() => _dataContext.AuthorizeByPermissionIdsAndGroupAsync(permissionIds, groupId),
                                            LanguageResolver.PermissionFetchError).LogPermissionRequest(groupId);
        }

        /// <summary>
        /// Authorizes the by permission and group ids async.
        /// </summary>
        /// <returns>The by permission and group ids async.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        /// <param name="groupIds">Group identifiers.</param>
        public Task<Dictionary<long, bool>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> groupIds)
        {
            return CheckForErrorsAsync(() => _dataContext.AuthorizeByPermissionAndGroupIdsAsync(permissionId, groupIds),
                                           LanguageResolver.PermissionFetchError).LogPermissionRequest(permissionId);
        }

        /// <summary>
        /// Authorizes by permission id async and group id async.
        /// </summary>
        /// <returns><c>true</c>, if by permission id async was authorized, <c>false</c> otherwise.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        /// <param name="groupId">Group identifier.</param>
        public Task<bool> AuthorizeByPermissionIdAsync(int permissionId, long groupId)
        {
            return CheckForErrorsAsync(() => _dataContext.AuthorizeByPermissionIdAsync(permissionId, groupId),
                                          LanguageResolver.PermissionFetchError).LogPermissionRequest(permissionId, groupId);
        }


        /// <summary>
        /// Authorizes the by permission identifier.
        /// </summary>
        /// <returns><c>true</c>, if by permission identifier was authorized, <c>false</c> otherwise.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        /// <param name="isLight">If set to <c>true</c> is light.</param>
        public bool AuthorizeByPermissionId(int permissionId, bool isLight)
        {
            // Unlike the async variants, this is synchronous and uses SafeCheckForPermission, so a
            // failure yields false instead of propagating. isLight only reaches the pass-through
            // and does not change the check.
            return SafeCheckForPermission(() => _dataContext.AuthorizeByPermissionId(permissionId))
                .LogPermissionRequest(permissionId, isLight);
        }

        /// <summary>
        /// Simply returns if the current user has any approved groups with a specific permission.
        /// </summary>
        /// <returns>The for any site async.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        public async Task<bool> HasPermissionForAnySiteAsync(int permissionId)
        {
            // This and the site collection lookup go straight to the API client rather than the
            // data controller.
            return await CheckForErrorsAsync(() => _apiClient.HasAuthorizedPermissionTypeAsync(permissionId),
                                       LanguageResolver.PermissionFetchError);
        }

        /// <summary>
        /// Returns a collection of site ids where the current user has a certain permission.
        /// </summary>
        /// <returns>The object collection.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        public async Task<List<long>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId)
        {
            return await CheckForErrorsAsync(() => _apiClient.GetAuthorizedSiteCollectionByPermissionTypeAsync(permissionId),
                                       LanguageResolver.PermissionFetchError);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Errors are reported through ErrorHandler and swallowed; the caller receives the default
        /// instance built before the call.
        /// </summary>
        private TResult SafeCheckForPermission<TResult>(Func<TResult> func, [CallerMemberName] string methodName = null)
        {
            // Activator.CreateInstance needs a public parameterless constructor for TResult; for
            // bool it gives false. For a value type this yields its default, and a reference type
            // without such a constructor throws here, outside the try.
            var result = (TResult)Activator.CreateInstance(typeof(TResult));
            try
            {
                result = func();
            }
            catch (Exception ex)
            {
                // The final false argument is passed to HandleError; the caller's name is supplied
                // via CallerMemberName for the log context.
                ErrorHandler.HandleError(LanguageResolver.PermissionFetchError, ex, nameof(PermissionManager), methodName, false);
            }

            return result;
        }
        #endregion

        public ObservableDictionary<int, bool> GlobalPermissions
        {
            get { return _globalPermissions; }
        }
    }
}

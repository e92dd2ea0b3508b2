/*
 * Keeps one mobile API session and decides permissions for it. The constructor configures the
 * shared HTTP message handler, then synchronously builds SessionParameters from the options and,
 * if a server is given, copies that server's url, platform and environment name into them. The
 * permission methods first filter ids locally by user type, claims and platform, and only then ask
 * the abstract RunAuthorizeByGroupIdsAsync for the server's permission-to-groups map. Request
 * methods work on copies from GetSessionParameters, and responses pass through
 * ProcessHttpWebApiResponse, which turns failures into typed exceptions and writes any new session
 * token back into the live SessionParameters.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Async;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using static TalsaTix.Mobile.Core.WebApi.Shared.Constants.CorePermissions;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Clients
{
    /// <summary>
    /// Contract for a client that holds a session and a selected server; here
    /// GetServerEnvironmentCollectionAsync returns the full response model, while
    /// MobileWebApiClientBase, which does not declare this interface, exposes the same name
    /// returning only the list.
    /// </summary>
    public interface IMobileWebApiClient : IDisposable
    {
        string SessionToken { get; }
        bool HasValidSession { get; }
        ITalsaTixMobileWebApiParameters SessionParameters { get; }
        ModelServerEnvironment CurrentServerInstance { get; }

        void Dispose(bool disposing);

        Task UpdateCurrentServerInstanceAsync(ModelServerEnvironment currentServerInstance = null, long orgId = 0);

        Task<ITalsaTixHttpResponseModel<List<ModelServerEnvironment>>> GetServerEnvironmentCollectionAsync();
    }

    public abstract class MobileWebApiClientBase
    {
        /// <summary>
        /// Implemented by subclasses to ask the server which groups hold each permission; the
        /// callers below read the result as permission id mapped to the group ids where it is
        /// granted, e.g. {5: [7, 9]} means permission 5 holds for groups 7 and 9.
        /// </summary>
        public abstract Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> RunAuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds);
        /// <summary>
        /// Set once the first Dispose call finishes, so later calls, including the finalizer's, do
        /// nothing.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// The message handler is set through a static call on TalsaTixMobileHttpClient, so it is
        /// configured at class level, before any session state exists; options must not be null.
        /// </summary>
        protected MobileWebApiClientBase(HttpClientOptions options)
        {
            TalsaTixMobileHttpClient.SetHttpClientInstanceMessageHandler(options.MessageHandler, options.GZipDecoding);
            Initialise(options);
        }

        /// <summary>
        /// Constructors cannot await, so the setup runs to completion through AsyncHelpers.RunSync.
        /// SessionParameters must exist before UpdateCurrentServerInstanceAsync runs, because that
        /// method writes the server's values into them.
        /// </summary>
        void Initialise(HttpClientOptions options)
        {
            AsyncHelpers.RunSync(async () =>
            {
                // Kept apart from SessionParameters.ServerInstanceUrl: selecting a server later
                // replaces the session url, but the environment list is always fetched from this
                // default url.
                DefaultServerInstanceUrl = options.ServerInstanceUrl;

                SessionParameters = new TalsaTixMobileApiParameters()
                {
                    ServerInstanceUrl = DefaultServerInstanceUrl,
                    PlatformType = CoreEnums.TalsaTixPlatformType.All,
                    SessionToken = options.SessionToken
                };

                // Without a given server, the session keeps the default url and platform type All
                // until UpdateCurrentServerInstanceAsync is called.
                if (options.CurrentServerInstance != null)
                {
                    await UpdateCurrentServerInstanceAsync(options.CurrentServerInstance);
                }
            });
        }

        #region IDispose implementation

        ~MobileWebApiClientBase()
        {
            // Finalizer calls Dispose(false)
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the
        // runtime from inside the finalizer and you should not reference
        // other objects. Only unmanaged resources can be disposed.
        public void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (_isDisposed) return;

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                // Dropping these references leaves the object unusable: members that read
                // SessionParameters without a null check, such as HasValidSession and the
                // authorise methods, need an undisposed instance.
                DefaultServerInstanceUrl = null;
                SessionParameters = null;
                ServersList = null;
                CurrentServerInstance = null;
            }

            // Note disposing has been done.
            _isDisposed = true;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns null rather than throwing when SessionParameters is null, e.g. after Dispose.
        /// </summary>
        public string SessionToken => SessionParameters?.SessionToken;

        /// <summary>
        /// A token made only of whitespace counts as no session.
        /// </summary>
        public bool HasValidSession => !string.IsNullOrWhiteSpace(SessionParameters.SessionToken);

        /// <summary>
        /// The one live session object: UpdateCurrentServerInstanceAsync, ServerInstanceCheckAndGet
        /// and UpdateUserSessionToken change it in place, while GetSessionParameters hands out
        /// copies for single requests.
        /// </summary>
        public ITalsaTixMobileWebApiParameters SessionParameters { get; private set; }

        /// <summary>
        /// Assigning this directly does not update SessionParameters;
        /// UpdateCurrentServerInstanceAsync sets both together.
        /// </summary>
        public ModelServerEnvironment CurrentServerInstance { get; set; }

        #endregion

        #region Protected properties

        protected string DefaultServerInstanceUrl { get; set; }

        protected List<ModelServerEnvironment> ServersList { get; set; }

        #endregion

        #region Authorise methods

        /// <summary>
        /// A local refusal answers "false" with no server call. Otherwise one permission and one
        /// group are sent, and the answer is true only if the returned map lists the group under
        /// the permission; e.g. permission 5, group 7 and {5: [7]} give true, while {5: [8]} gives
        /// false.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> RunAuthorizeByPermissionIdAsync(int permissionId, long groupId)
        {
            if (!AuthorizeByPermissionIdAndPlatformType(permissionId)) return new TalsaTixHttpResponseModel<string>("false");

            var authPermissionsResp = await RunAuthorizeByGroupIdsAsync(new List<int> { permissionId }, new List<long> { groupId });
            return new TalsaTixHttpResponseModel<string>((authPermissionsResp.Data.ContainsKey(permissionId) && authPermissionsResp.Data[permissionId].Contains(groupId)).ToBooleanString());
        }

        /// <summary>
        /// Every requested group appears in the result. A local refusal marks all of them false
        /// without a server call; otherwise each starts false and becomes true where the server map
        /// lists it under the permission.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, bool>>> RunAuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> groupIds)
        {
            var result = new Dictionary<long, bool>();
            if (!AuthorizeByPermissionIdAndPlatformType(permissionId))
            {
                groupIds.ForEach(g => result[g] = false);
                return new TalsaTixHttpResponseModel<Dictionary<long, bool>>(result);
            }

            var reqAuthPermissions = new DtoReqAuthorizeByIds { GroupIds = groupIds, PermissionIds = new List<int> { permissionId } };
            var authPermissionsResp = await RunAuthorizeByGroupIdsAsync(new List<int> { permissionId }, groupIds);

            groupIds.ForEach(g =>
            {
                // The key check lets a repeated group id pass without Add throwing.
                if (!result.ContainsKey(g)) result.Add(g, false);
                if (authPermissionsResp.Data.ContainsKey(permissionId) && authPermissionsResp.Data[permissionId].Contains(g)) result[g] = true;
            });

            // With a server response, the dictionary goes back through ToResponseModelClone on
            // that response; otherwise a new model wraps it.
            return authPermissionsResp == null ? new TalsaTixHttpResponseModel<Dictionary<long, bool>>(result) : authPermissionsResp.ToResponseModelClone(result);
        }

        /// <summary>
        /// Ids the local check rejects are dropped before the single server call and so always come
        /// back false. E.g. for a ConsumerAdmin asking [11, p] for group g, only [p] is sent; the
        /// result holds 11: false, and p: true only if the server lists g under p. An empty
        /// filtered list is still sent.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<Dictionary<int, bool>>> RunAuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId)
        {
            ITalsaTixHttpResponseModel<Dictionary<int, List<long>>> authPermissionsResp = null;
            var result = new Dictionary<int, bool>();
            authPermissionsResp = await RunAuthorizeByGroupIdsAsync(AuthorizeByPermissionIdsAndPlatformType(permissionIds), new List<long> { groupId });

            permissionIds.ForEach(p =>
            {
                if (!result.ContainsKey(p)) result.Add(p, false);
                // The null checks leave every entry false when the response or its map is missing.
                if (authPermissionsResp?.Data != null && authPermissionsResp.Data.ContainsKey(p) && authPermissionsResp.Data[p].Contains(groupId)) result[p] = true;
            });

            return authPermissionsResp == null ? new TalsaTixHttpResponseModel<Dictionary<int, bool>>(result) : authPermissionsResp.ToResponseModelClone(result);
        }

        /// <summary>
        /// Keeps input order and any duplicates; ids failing AuthorizeByPermissionIdAndPlatformType
        /// are left out.
        /// </summary>
        public List<int> AuthorizeByPermissionIdsAndPlatformType(List<int> permissionIds)
        {
            var authorizedPermissions = new List<int>();
            permissionIds.ForEach(p =>
            {
                if (AuthorizeByPermissionIdAndPlatformType(p)) authorizedPermissions.Add(p);
            });

            return authorizedPermissions;
        }

        /// <summary>
        /// Checks run in order and the first failure returns false: the ConsumerAdmin block list,
        /// the claim set for the session's user type, presence in CorePermissions.ALL, then the
        /// platform rule. The platform rule passes if the permission allows All or exactly the
        /// session's platform type, so while the session still has the All set at construction,
        /// only permissions allowed on All pass.
        /// </summary>
        public bool AuthorizeByPermissionIdAndPlatformType(int permissionId)
        {
            // For ConsumerAdmin users the listed ids are refused before their claims are looked
            // at.
            if (SessionParameters.SystemUserType == CoreEnums.SystemUserType.ConsumerAdmin)
            {
                switch (permissionId)
                {
                    case 11:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 20:
                    case 21:
                    case 26:
                    case 30:
                    case 32:
                    case 33:
                        return false;
                }
            }

            if (!GetPermissionsClaimBySystemUserType(SessionParameters.SystemUserType).Contains(permissionId)) return false;
            // Guards the ALL lookups below, which would throw for an unknown key.
            if (!CorePermissions.ALL.ContainsKey(permissionId)) return false;
            if (CorePermissions.ALL[permissionId].AllowedPlatform == TalsaTixPlatformType.All ||
                CorePermissions.ALL[permissionId].AllowedPlatform == SessionParameters.PlatformType) return true;

            return false;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Method to set the new environments end points when the user logs in
        /// </summary>
        /// <param name="currentServerInstance"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public Task UpdateCurrentServerInstanceAsync(ModelServerEnvironment currentServerInstance, long orgId = 0)
        {
            // Assigned even when null; a null server clears CurrentServerInstance but leaves the
            // url, platform and environment name already in SessionParameters.
            CurrentServerInstance = currentServerInstance;
            // Zero keeps the current OrgId, so this call cannot set OrgId to 0.
            if (orgId != 0)
                SessionParameters.OrgId = orgId;

            if (currentServerInstance != null)
            {
                SessionParameters.EnvironmentName = CurrentServerInstance.EnvironmentName;
                SessionParameters.PlatformType = CurrentServerInstance.PlatformType;
                // From here on, copies made by GetSessionParameters carry the server's
                // PeregrineUrl instead of the default url.
                SessionParameters.ServerInstanceUrl = CurrentServerInstance.PeregrineUrl;
            }

            // All work is synchronous, so an already completed task is returned.
            return Task.FromResult(0);
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelServerEnvironment>>> RunGetServerEnvironmentCollectionAsync()
        {
            // Works on a copy, so the url, platform and environment changes below affect only this
            // request; throws first if SessionParameters is null.
            var parameters = GetSessionParameters();

            // The environment list can only come from the default url; an empty one stops the call
            // here.
            if (string.IsNullOrEmpty(DefaultServerInstanceUrl))
                throw new Exception("Please specify the url to the server list");

            parameters.ServerInstanceUrl = DefaultServerInstanceUrl;
            // A session with no platform asks as LightFleet: None becomes LightFleet in the copy,
            // while All is sent unchanged.
            if (parameters.PlatformType == TalsaTixPlatformType.None) parameters.PlatformType = TalsaTixPlatformType.LightFleet; 
            // The environment name is taken from the url only when it is blank. For example, a url
            // with a uat host gives "UAT".
            if (string.IsNullOrWhiteSpace(parameters.EnvironmentName))
            {
                parameters.EnvironmentName = parameters.ServerInstanceUrl.ToEnvironmentName();
            }

            // If the url is not valid and no name is set, it throws before any request is
            // sent.
            if (string.IsNullOrWhiteSpace(parameters.EnvironmentName)) throw new Exception("The specified environment name is either null or NOT supported");

            // A short-lived external client is built on the default url with the copied parameters
            // and is disposed when the call returns or throws.
            using (var externalClient = new TalsaTixCoreApiExternalServicesClient(DefaultServerInstanceUrl, parameters))
            {
                var response = await externalClient.GetServerEnvironmentCollectionAsync();
                // Failures become exceptions here; on success, a new session token in the response
                // is stored in the live SessionParameters.
                return ProcessHttpWebApiResponse(response);
            }
        }

        /// <summary>
        /// Returns only the list; an unsuccessful response never reaches here because
        /// ProcessHttpWebApiResponse throws.
        /// </summary>
        public async Task<List<ModelServerEnvironment>> GetServerEnvironmentCollectionAsync()
        {
            var response = (await RunGetServerEnvironmentCollectionAsync());
            return response.Data;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Builds a new parameters object field by field from the live session. A nonzero orgId
        /// overrides the session's OrgId only in the copy: with session OrgId 12, passing 0 gives
        /// 12 and passing 30 gives 30.
        /// </summary>
        protected ITalsaTixMobileWebApiParameters GetSessionParameters(long orgId = 0)
        {
            if (SessionParameters == null) throw new Exception("SessionParameters are null (GetSessionParameters)");
            var parameters = new TalsaTixMobileApiParameters
            {
                ServerInstanceUrl = SessionParameters.ServerInstanceUrl,
                PlatformType = SessionParameters.PlatformType,
                EnvironmentName = SessionParameters.EnvironmentName,
                CorrelationId = SessionParameters.CorrelationId,
                AccountId = SessionParameters.AccountId,
                UserName = SessionParameters.UserName,
                SystemUserType = SessionParameters.SystemUserType,
                SessionToken = SessionParameters.SessionToken,
                MeasurementType = SessionParameters.MeasurementType,
                ConsumptionType = SessionParameters.ConsumptionType,
                OrgId = orgId != 0 ? orgId : SessionParameters.OrgId
            };
            return parameters;
        }

        /// <summary>
        /// Needs a selected server, else throws the unauthorized exception. Only blank fields are
        /// filled from the server: a platform of None, an empty environment name or url. The All
        /// platform set at construction is not None, so it is kept.
        /// </summary>
        protected ModelServerEnvironment ServerInstanceCheckAndGet()
        {
            if (CurrentServerInstance == null) throw new TalsaTixMobileUnauthorizedException("CurrentServerInstance is null");
            if (SessionParameters.PlatformType == TalsaTixPlatformType.None) SessionParameters.PlatformType = CurrentServerInstance.PlatformType;
            if (string.IsNullOrWhiteSpace(SessionParameters.EnvironmentName)) SessionParameters.EnvironmentName = CurrentServerInstance.EnvironmentName;
            if (string.IsNullOrWhiteSpace(SessionParameters.ServerInstanceUrl)) SessionParameters.ServerInstanceUrl = CurrentServerInstance.PeregrineUrl;

            return CurrentServerInstance;
        }

        /// <summary>
        /// A failed response throws with a summary of its correlation id, method, codes, messages,
        /// time, exception and trace. The checks run in order, so exception text containing
        /// "validation error" in any case wins over the status code: a 401 with that text throws
        /// the validation exception. Then 401, 403 and 404 map to their own exceptions, and any
        /// other failure to the UI exception with the HTTP code. A successful response is returned
        /// as is, after its token is stored.
        /// </summary>
        protected virtual ITalsaTixHttpResponseModel<T> ProcessHttpWebApiResponse<T>(ITalsaTixHttpResponseModel<T> response) where T : class
        {
            if (!response.IsSuccessful)
            {
                var sb = new StringBuilder();
                sb.Append($"Failed:");
                sb.Append($" {response.CorrelationId}");
                sb.Append($" |Method:" + response.HttpMethod);
                sb.Append($" |HttpCode:{response.HttpCode}");
                sb.Append($" |HttpMsg:" + response.HttpMessage);
                sb.Append($" |TalsaTixCode:{response.TalsaTixCode}");
                sb.Append($" |TalsaTixMsg:" + response.TalsaTixMessage);
                sb.Append($" |Time:" + response.Time);
                sb.Append($" |Exception:" + response.Exception);
                sb.Append($" |Trace:" + response.Trace);
                var exceptionSummary = sb.ToString();

                if (response.Exception != null && response.Exception.ToLowerInvariant().Contains("Validation Error".ToLowerInvariant()))
                {
                    throw new TalsaTixMobileValidationException(exceptionSummary, response.Exception);
                }

                if (response.HttpCode == HttpStatusCode.Unauthorized.ToHttpStatusCodeInt())
                {
                    throw new TalsaTixMobileUnauthorizedException(exceptionSummary, response.Exception);
                }

                if (response.HttpCode == HttpStatusCode.Forbidden.ToHttpStatusCodeInt())
                {
                    throw new TalsaTixMobileForbiddenException(exceptionSummary, response.Exception);
                }

                if (response.HttpCode == HttpStatusCode.NotFound.ToHttpStatusCodeInt())
                {
                    throw new MobileNotFoundException(exceptionSummary);
                }

                throw new TalsaTixMobileUIException(response.HttpCode, exceptionSummary, response.Exception);
            }

            UpdateUserSessionToken(response);

            return response;
        }

        /// <summary>
        /// Only a successful response with a non-blank token replaces the live token, so copies
        /// GetSessionParameters makes afterwards carry it; otherwise the old token stays.
        /// </summary>
        protected virtual void UpdateUserSessionToken<T>(ITalsaTixHttpResponseModel<T> response) where T : class
        {
            if (!response.IsSuccessful || string.IsNullOrWhiteSpace(response?.SessionToken)) return;
            SessionParameters.SessionToken = response.SessionToken;
        }

        #endregion
    }
}

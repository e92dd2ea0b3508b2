/*
 * Puts many typed fleet web-API clients behind one facade that keeps a single session for the app.
 * Each operation builds a short-lived typed client from ServerInstanceCheckAndGet().PeregrineUrl
 * and GetSessionParameters(), awaits one request, and disposes the client. Most operations return
 * the response after passing it through ProcessHttpWebApiResponse. Login, login refresh,
 * org-session reload, logout, token reset and the org-scoped driver and asset lookups write parts
 * of the shared SessionParameters (token, org, user type, user name, units), and later calls such
 * as permission checks, login and volume conversion read those values back.
 * ReloadSystemUserOrgSessionAsync is the only method here that assigns CurrentServerInstance;
 * every other request reads its URL through ServerInstanceCheckAndGet().
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Clients;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities;
using ModelAppSettings = TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities.ModelAppSettings;
using ModelDriver = TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers.ModelDriver;
using ModelOdometer = TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers.ModelOdometer;
using ModelSiteDetail = TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups.ModelSiteDetail;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;

#endregion

namespace TalsaTix.Mobile.Fleet.WebApi.Client
{
    /// <summary>
    /// No typed client outlives a call, because each method creates one inside a using block and
    /// disposes it once the awaited request completes. The only state carried from one call to the
    /// next is what the base class holds: SessionParameters, ServersList and CurrentServerInstance.
    /// Calls that store an org on SessionParameters.OrgId change what a later LoginAsync with orgId
    /// 0 sends.
    /// </summary>
    public class FleetMobileWebApiClient : MobileWebApiClientBase, IFleetMobileWebApiClient, IMobileWebApiClient, IDisposable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FleetMobileWebApiClient"/> class.
        /// </summary> 
        /// <param name="options">The <see cref="HttpClientOptions"/> for this client</param>
        public FleetMobileWebApiClient(HttpClientOptions options)
            : base(options)
        {

        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Switches the client to a named server environment and org, asks the server to reload the
        /// org session, and copies the user type from the reply into the stored session.
        /// Environments are matched on EnvironmentName and an exact PlatformType, and the first
        /// match wins. If nothing matches, CurrentServerInstance becomes null and
        /// UpdateCurrentServerInstanceAsync is skipped, but the reload request is still built from
        /// ServerInstanceCheckAndGet().
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserOrgSession>> ReloadSystemUserOrgSessionAsync(long orgId, string environmentName, CoreEnums.TalsaTixPlatformType platformType)
        {
            // The try covers server-list loading, the instance update and the reload request, so a
            // connection failure in any of them reaches the catch below.
            try
            {
                // The environment list is fetched only when it is null or empty and is then kept
                // on ServersList. Later reloads reuse this cached list, so an environment added on
                // the server is not seen until the list is cleared or emptied.
                if (ServersList == null || ServersList.Count == 0)
                    ServersList = (await RunGetServerEnvironmentCollectionAsync()).Data;

                // CurrentServerInstance is overwritten on every call, with null when nothing
                // matches. String == is ordinal and case-sensitive, so environmentName "Live" does
                // not match an entry named "live".
                CurrentServerInstance = ServersList.FirstOrDefault(s => s.EnvironmentName == environmentName && s.PlatformType == platformType);

                // orgId is used only here, handed to UpdateCurrentServerInstanceAsync for a
                // matched instance. With no match, the orgId argument is not applied anywhere in
                // this method.
                if (CurrentServerInstance != null)
                    await UpdateCurrentServerInstanceAsync(CurrentServerInstance, orgId);

                // The session client is created after the instance update, so its URL comes from
                // the instance just selected rather than the previous one.
                using (var sessiontClient = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
                {
                    // The processed response is both checked below and returned. Callers therefore
                    // see the same IsSuccessful and Data values that drive the user-type sync.
                    var result = ProcessHttpWebApiResponse(await sessiontClient.ReloadOrgSessionOnChangeAsync());
                    if (result.IsSuccessful)
                    {
                        // Only a successful reply with a different user type changes
                        // SessionParameters.SystemUserType. HasAuthorizedPermissionTypeAsync and
                        // GetAuthorizedSiteCollectionByPermissionTypeAsync later send this value.
                        // A failed reload leaves the previous type in place.
                        if (result.Data.SystemUserType != SessionParameters.SystemUserType)
                        {
                            SessionParameters.SystemUserType = result.Data.SystemUserType;
                        }
                    }

                    // A failure reported inside the response goes back to the caller as it is; it
                    // is not turned into an exception here.
                    return result;
                }
            }
            catch (Exception ex)
            {
                // Only an exception nested two levels deep is inspected, and it is rewrapped only
                // when that second-level inner message contains "connection" in lower case.
                // Example: a socket error saying "No connection could be made" matches, but
                // "Connection refused" does not, because Contains is case-sensitive. The
                // replacement exception names the environment and carries no inner exception, so
                // the original details are not attached.
                if (ex.InnerException?.InnerException != null)
                    if (ex.InnerException?.InnerException.Message.Contains("connection") ?? false)
                        throw new Exception("Cant establish a connection to: " + environmentName);

                // Every other failure is rethrown with a bare throw, which keeps the original
                // stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns, for every requested permission id, the group ids the server authorizes it for.
        /// A permission gets an empty list where the server has none or where no request is made.
        /// The server is asked only about the ids returned by
        /// AuthorizeByPermissionIdsAndPlatformType, but the final dictionary is keyed by the
        /// caller's full original permissionIds list.
        /// </summary>
        public override async Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> RunAuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds)
        {
            // The system-user client is created before the method knows whether a request is
            // needed, and it is disposed either way.
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Stays null when no request is sent; this null later decides between wrapping a
                // fresh response and reusing the server's response.
                ITalsaTixHttpResponseModel<Dictionary<int, List<long>>> authPermissionsResp = null;
                var result = new Dictionary<int, List<long>>();
                // GroupIds is passed through unchanged, null included. PermissionIds holds only
                // what AuthorizeByPermissionIdsAndPlatformType returns for the input list.
                var dto = new DtoReqAuthorizeByIds()
                {
                    GroupIds = groupIds,
                    PermissionIds = AuthorizeByPermissionIdsAndPlatformType(permissionIds)
                };

                // An empty permission list skips the network entirely. dto.PermissionIds must be
                // non-null here because Count is read directly.
                if (dto.PermissionIds.Count > 0)
                {
                    // The raw client response is kept without ProcessHttpWebApiResponse, so its
                    // status is what the caller finally receives.
                    authPermissionsResp = await systemUserClient.AuthorizeByGroupIdsAsync(dto);
                }

                // Iterates the caller's original list, so permissionIds must not be null. Example:
                // permissionIds [3, 5, 3] with server Data {3: [10, 11], 7: [2]} gives {3: [10,
                // 11], 5: []}. The duplicate 3 hits the ContainsKey guard, and key 7, which was
                // never asked for, is dropped.
                permissionIds.ForEach(p =>
                {
                    // Needed for duplicate ids, because Dictionary.Add throws when the key already
                    // exists.
                    if (!result.ContainsKey(p))
                        result.Add(p, new List<long>());

                    // A missing response, null Data or an absent key leaves the empty list in
                    // place. ToList gives the result its own list instead of sharing the server's
                    // list.
                    if (authPermissionsResp != null && authPermissionsResp.Data != null && authPermissionsResp.Data.ContainsKey(p))
                        result[p] = authPermissionsResp.Data[p].ToList();
                });

                // With no request, a new response model is built around the all-empty map.
                // Otherwise the server response is kept with its status, and only its Data is
                // replaced by the reshaped map.
                if (authPermissionsResp == null)
                    authPermissionsResp = new TalsaTixHttpResponseModel<Dictionary<int, List<long>>>(result);
                else
                    authPermissionsResp.Data = result;
                return authPermissionsResp;
            }
        }

        // The interfaces name the base class's Run... operations without the prefix.
        Task<ITalsaTixHttpResponseModel<List<ModelServerEnvironment>>> IMobileWebApiClient.GetServerEnvironmentCollectionAsync() => RunGetServerEnvironmentCollectionAsync();
        /// <summary>
        /// Interface-facing name for the base RunAuthorizeByGroupIdsAsync. The siteIds argument is
        /// forwarded as that method's groupIds.
        /// </summary>
        public Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> siteIds) => RunAuthorizeByGroupIdsAsync(permissionIds, siteIds);
        /// <summary>
        /// Thin forward to the base-class RunAuthorizeByPermissionIdAsync; nothing is added or
        /// checked here.
        /// </summary>
        public Task<ITalsaTixHttpResponseModel<string>> AuthorizeByPermissionIdAsync(int permissionId, long siteId) => RunAuthorizeByPermissionIdAsync(permissionId, siteId);
        /// <summary>
        /// Forwards to RunAuthorizeByPermissionAndGroupIdsAsync for one permission and several site
        /// ids; the reply is a long-to-bool map.
        /// </summary>
        public Task<ITalsaTixHttpResponseModel<Dictionary<long, bool>>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> siteIds) => RunAuthorizeByPermissionAndGroupIdsAsync(permissionId, siteIds);
        /// <summary>
        /// Forwards to RunAuthorizeByPermissionIdsAndGroupAsync for several permissions and one
        /// group; the reply is an int-to-bool map.
        /// </summary>
        public Task<ITalsaTixHttpResponseModel<Dictionary<int, bool>>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId) => RunAuthorizeByPermissionIdsAndGroupAsync(permissionIds, groupId);
        /// <summary>
        /// Runs synchronously and returns no Task, with no server call. The local result of
        /// AuthorizeByPermissionIdsAndPlatformType is wrapped in a response model so it has the
        /// same shape as the other calls.
        /// </summary>
        public ITalsaTixHttpResponseModel<List<int>> AuthorizeByPermissionIdsAndPlatformTypeAsync(List<int> permissionIds) => new TalsaTixHttpResponseModel<List<int>>(AuthorizeByPermissionIdsAndPlatformType(permissionIds));
        /// <summary>
        /// Also local and synchronous. The single permission result is turned into a string by the
        /// ToBooleanString extension, matching the string-valued authorization replies elsewhere in
        /// this class.
        /// </summary>
        public ITalsaTixHttpResponseModel<string> AuthorizeByPermissionIdAndPlatformTypeAsync(int permissionIds) => new TalsaTixHttpResponseModel<string>(AuthorizeByPermissionIdAndPlatformType(permissionIds).ToBooleanString());

        /// <summary>
        /// Logs in and, when the reply carries a session, copies its token, user type, account and
        /// unit preferences into SessionParameters for later calls. The raw client response is
        /// returned without passing through ProcessHttpWebApiResponse.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginAsync(string username, string password, bool rememberMe, long orgId)
        {
            // An orgId of 0 keeps the stored org. With a stored OrgId of 42, a call with orgId 0
            // sends 42; a call with orgId 7 replaces it with 7 before the client is built.
            if (orgId != 0)
                SessionParameters.OrgId = orgId;

            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Environment name and platform type are read from SessionParameters rather than
                // passed in as arguments. The org sent is the value settled by the step above.
                var resp = await client.LoginAsync(username, password, rememberMe, SessionParameters.OrgId, SessionParameters.EnvironmentName, SessionParameters.PlatformType);
                // The typed username is passed so that it wins over the name in the session reply.
                // A failed login with null Data or null Session leaves SessionParameters untouched
                // by this step.
                UpdateMobileApiParameters(resp.Data, username);
                return resp;
            }
        }

        /// <summary>
        /// Renews a session from a token and stores the returned session the same way as login. The
        /// reply is returned without passing through ProcessHttpWebApiResponse.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginRefreshAsync(string sessionToken)
        {
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await client.LoginRefreshAsync(sessionToken);
                // Passing null as the user name makes the stored name come from the session reply.
                // A failed refresh with no session keeps the old token and settings.
                UpdateMobileApiParameters(resp.Data, null);
                return resp;
            }
        }

        /// <summary>
        /// Tells the server to end the session, then clears the local token and org whatever the
        /// reply says. If the call throws, the clearing lines are skipped.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> LogoutAsync()
        {
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await client.LogoutAsync();

                // Clearing comes after the request, so the logout client is built before the token
                // is emptied. A later login then starts from OrgId 0, which LoginAsync keeps
                // unless it is given a non-zero orgId.
                SessionParameters.SessionToken = "";
                SessionParameters.OrgId = 0;

                return resp;
            }
        }

        /// <summary>
        /// Sends the address unchanged through the session client and returns the processed
        /// response. No SessionParameters field is written here.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SendForgotPasswordEmailAsync(string emailAddress)
        {
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await client.SendForgotPasswordEmailAsync(emailAddress);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Clears only the local token; there is no server call, so the server is not told. The
        /// assignment runs on a thread-pool task, and the returned task completes once it has run.
        /// </summary>
        public async Task ResetSessionTokenAsync()
        {
            await Task.Run(() => SessionParameters.SessionToken = string.Empty);
        }

        /// <summary>
        /// Fetches all drivers for an org and makes that org the stored default.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelDriver>>> GetDriverCollectionByOrgIdAsync(long orgId)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                // orgId reaches this request through GetSessionParameters(orgId). It is then also
                // stored on SessionParameters.OrgId, so a later LoginAsync with orgId 0 sends this
                // org.
                SessionParameters.OrgId = orgId;
                var resp = await driverClient.GetDriverCollectionByOrgIdAsync(orgId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Same org handling as GetDriverCollectionByOrgIdAsync, including storing OrgId, but the
        /// reply groups drivers into per-site ModelSiteDriverCollection entries.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSiteDriverCollection>>> GetSiteDriverCollectionByOrgIdAsync(long orgId)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                SessionParameters.OrgId = orgId;
                var resp = await driverClient.GetSiteDriverCollectionByOrgIdAsync(orgId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// The id, named assetId here, is sent as it is to the driver client's
        /// GetDriverImageByIdAsync.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetDriverImageByIdAsync(long assetId)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await driverClient.GetDriverImageByIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Forwards the image model unchanged and returns the processed string response; nothing is
        /// cached locally.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveDriverImageAsync(ModelGenericImage model)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await driverClient.SaveDriverImageAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// No org id is passed in; the request is built only from the session parameters handed to
        /// the client.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSystemUser>>> GetSystemUserCollectionByOrgIdAsync()
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.GetSystemUserCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Loads one system user by id through a fresh system-user client and returns the processed
        /// response.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSystemUser>> GetSystemUserByIdAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.GetSystemUserByIdAsync(userId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves a user, then passes the reply to the base-class UpdateUserSessionToken. The reply
        /// is returned without ProcessHttpWebApiResponse, unlike the other system-user calls.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSystemUser>> SaveSystemUserAsync(ModelSystemUser model)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.SaveSystemUserAsync(model);
                UpdateUserSessionToken(resp);
                return resp;
            }
        }

        /// <summary>
        /// Fetches one user's picture by id; the picture model comes back inside the processed
        /// response.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserPicture>> GetSystemUserPictureByIdAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.GetSystemUserPictureByIdAsync(userId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uploads a picture model unchanged; no local copy of the picture is kept.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveSystemUserPictureAsync(ModelSystemUserPicture model)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.SaveSystemUserPictureAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Deletes by user id. The stored session is not changed, even if the deleted id is the
        /// current user.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteSystemUserAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.DeleteSystemUserAsync(userId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Returns the user's status as a string inside the processed response.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> GetSystemUserStatusByIdAsync(long userId)
        {
            using (var client = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await client.GetSystemUserStatusByIdAsync(userId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Forwards the password and the old and new user names together.
        /// SessionParameters.UserName is not updated here, so the stored name stays as it was until
        /// the next login or refresh.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> UpdateSystemUsernameByIdAsync(string userPassword, long currentUserId, string currentUsername, string newUsername)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.UpdateSystemUsernameByIdAsync(userPassword, currentUserId, currentUsername, newUsername);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// A list of user permissions
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSystemUserPermissionType>>> GetSystemUserPermissionTypeCollectionAsync()
        {
            // Returns the catalogue of permission types; no user type or org is passed explicitly.
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await systemUserClient.GetSystemUserPermissionTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Sends the stored SystemUserType with the permission type. The answer follows the last
        /// value set by login, login refresh or org reload.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> HasAuthorizedPermissionTypeAsync(int permissionType)
        {
            using (var client = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await client.HasAuthorizedPermissionTypeAsync(SessionParameters.SystemUserType, permissionType);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uses the same stored user type as HasAuthorizedPermissionTypeAsync; the reply is a list
        /// of site ids.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<long>>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionType)
        {
            using (var client = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await client.GetAuthorizedSiteCollectionByPermissionTypeAsync(SessionParameters.SystemUserType, permissionType);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Loads the full detail model for one asset by id through a fresh asset client.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelAssetDetail>> GetAssetDetailByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAssetDetailByIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// A null site list is replaced by an empty list before sending, so the typed client never
        /// receives null. An empty list is still sent as a real request.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionBySiteIdListAsync(IEnumerable<long> siteIdList)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAssetCollectionBySiteIdListAsync(siteIdList ?? new List<long>());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionBySiteIdAsync(long siteId)
        {
            // Wraps one site id in a one-item list and reuses the list overload. The already
            // processed response is passed through ProcessHttpWebApiResponse once more on return.
            var resp = await GetAssetCollectionBySiteIdListAsync(new List<long> {siteId});
            return ProcessHttpWebApiResponse(resp);
        }

        /// <summary>
        /// Org-scoped like the driver lookup: orgId goes into this request's session parameters and
        /// becomes the stored OrgId. includeDecommissioned defaults to false and is forwarded
        /// unchanged.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionByOrgIdAsync(long orgId, bool includeDecommissioned = false)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                SessionParameters.OrgId = orgId;
                var resp = await assetClient.GetAssetCollectionByOrgIdAsync(orgId, includeDecommissioned);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves an asset detail model unchanged; the reply is a string response rather than the
        /// saved model.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveAssetAsync(ModelAssetDetail model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.SaveAssetAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Both the site id and the asset id are sent, so a delete is addressed within a site.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteAssetAsync(long siteId, long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.DeleteAssetAsync(siteId, assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Sends the asset id with the registration number, so the check can tell an existing asset
        /// apart from a new one; the yes or no answer arrives as a string.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> IsAssetRegNumberUniqueByOrgIdAsync(long assetId, string regNumber)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.IsAssetRegNumberUniqueByOrgIdAsync(assetId, regNumber);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uses an asset client even though the local variable is named selectionClient;
        /// configuration groups are looked up per asset.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelConfigGroup>>> GetConfigGroupCollectionByAssetIdAsync(long assetId)
        {
            using (var selectionClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await selectionClient.GetConfigGroupCollectionByAssetIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Reads an asset image by asset id, through the same image model type that
        /// SaveAssetImageAsync accepts.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetAssetImageByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAssetImageByIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uploads the asset image model unchanged and returns the processed string reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveAssetImageAsync(ModelGenericImage model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.SaveAssetImageAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Looks up vehicle details from a VIN string, which is forwarded without trimming or
        /// validation.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelAssetVinDetails>> GetAssetVinDetailsByVinNumberAsync(string vinNumber)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAssetVinDetailsByVinNumberAsync(vinNumber);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Sends the odometer model from the shared helper models unchanged to the asset client.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> UpdateAssetOdometerAsync(ModelOdometer model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.UpdateAssetOdometerAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Reads the device detail attached to an asset. The same model type is used by
        /// AddOrUpdateMobileUnitAsync and SaveAssetDeviceDetailAsync.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelAssetDeviceDetail>> GetAssetDeviceDetailByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAssetDeviceDetailByIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Fetches default event thresholds for an asset's device, with no override values sent.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelAssetDeviceEventThreshold>> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAssetDeviceEventThresholdDefaultsByIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Lists the mobile device types available to assets; no filter is passed.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelAssetMobileDeviceType>>> GetAvailableAssetMobileDeviceTypeCollectionAsync()
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetAvailableAssetMobileDeviceTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Sends a device detail model for adding or updating a mobile unit, using the same model
        /// as SaveAssetDeviceDetailAsync but a different endpoint.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> AddOrUpdateMobileUnitAsync(ModelAssetDeviceDetail model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.AddOrUpdateMobileUnitAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves device detail for an asset through the asset client, returning the processed
        /// string reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveAssetDeviceDetailAsync(ModelAssetDeviceDetail model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.SaveAssetDeviceDetailAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Asks whether one asset's device is commissioned; the answer comes back as a string.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> IsAssetDeviceCommissionedAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.IsAssetDeviceCommissionedAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Returns commissioned assets as a list of ids only, with no detail models.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedAssetCollectionAsync()
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.GetCommissionedAssetCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Removes the device from the asset identified by assetId; the asset itself is not passed
        /// for deletion.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteAssetDeviceAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await assetClient.DeleteAssetDeviceAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uses orgId for this request's session parameters but, unlike the driver and asset org
        /// lookups, does not store it on SessionParameters.OrgId.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelOrganisationDetail>> GetOrganisationDetailByIdAsync(long orgId)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                var resp = await groupClient.GetOrganisationDetailByIdAsync(orgId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Lists the organisations for the user; no user id is passed, only the client's session
        /// parameters.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByUserIdAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetOrganisationCollectionByUserIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// The org id list is forwarded as given, null included; there is no empty-list
        /// substitution here.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByOrgIdListAsync(IEnumerable<long> orgIdList)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetOrganisationCollectionByOrgIdListAsync(orgIdList);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves an organisation detail model unchanged and returns the processed string reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveOrganisationAsync(ModelOrganisationDetail model)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.SaveOrganisationAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Reads org classifications with no explicit org id; the request relies on the session
        /// parameters alone.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelOrgClassificationCollection>> GetOrgClassificationCollectionByOrgIdAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetOrgClassificationCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Fetches the medical and roadside assistance numbers as one model.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelMedicalAndRoadsideAssist>> GetMedicalAndRoadsideAssistNumbersAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetMedicalAndRoadsideAssistNumbersAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Loads one site's detail model by site id.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelSiteDetail>> GetSiteDetailByIdAsync(long siteId)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetSiteDetailByIdAsync(siteId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Like GetOrganisationDetailByIdAsync, orgId is used only for this request's session
        /// parameters and is not stored.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionByOrgIdAsync(long orgId)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                var resp = await groupClient.GetSiteCollectionByOrgIdAsync(orgId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// The site id list is forwarded as given, null included, unlike
        /// GetAssetCollectionBySiteIdListAsync, which substitutes an empty list.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionBySiteIdListAsync(IEnumerable<long> siteIdList)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetSiteCollectionBySiteIdListAsync(siteIdList);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves a site detail model unchanged and returns the processed string reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveSiteAsync(ModelSiteDetail model)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.SaveSiteAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Returns orgs and sites together in one model, so a caller does not need separate
        /// organisation and site requests.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelOrgAndSiteCollection>> GetOrgAndSiteCollectionByUserIdAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await groupClient.GetOrgAndSiteCollectionByUserIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// The last-trip id, last-position id and in-trip flag are forwarded unchanged. This method
        /// keeps none of them, so the caller must carry them from one call to the next.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip)
        {
            using (var avlClient = new TalsaTixFleetApiAvlClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await avlClient.GetAvlCollectionByAssetIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetInTrip);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Same continuation values as the asset version. The id, named assetId here, is forwarded
        /// to the driver endpoint as it is.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByDriverIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip)
        {
            using (var avlClient = new TalsaTixFleetApiAvlClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await avlClient.GetAvlCollectionByDriverIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetInTrip);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Registers a push device token through the device client; the method name has no Async
        /// suffix, but it is still awaited.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> RegisterDeviceToken(ModelDeviceToken deviceToken)
        {
            using (var deviceClient = new TalsaTixFleetApiDeviceClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await deviceClient.RegisterDeviceTokenAsync(deviceToken);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Counterpart of RegisterDeviceToken; the same token model is sent to the deregistration
        /// endpoint.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeRegisterDeviceToken(ModelDeviceToken deviceToken)
        {
            using (var deviceClient = new TalsaTixFleetApiDeviceClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await deviceClient.DeRegisterDeviceTokenAsync(deviceToken);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Lists event definitions with no explicit org id; the request relies on the session
        /// parameters alone.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelEvent>>> GetEventCollectionByOrgIdAsync()
        {
            using (var eventClient = new TalsaTixFleetApiEventClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await eventClient.GetEventCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelEventItem>>> GetEventItemCollectionByTripIdAsync(IEnumerable<long> eventIds, long tripId, int viewMode, long? subTripId, bool hasEndDate)
        {
            using (var eventClient = new TalsaTixFleetApiEventClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // A null eventIds becomes an empty list. The nullable subTripId and the viewMode
                // and hasEndDate values are passed on unchanged.
                var resp = await eventClient.GetEventItemCollectionByTripIdAsync(eventIds ?? new List<long>(), tripId, viewMode, subTripId, hasEndDate);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uses a notification client despite the local name eventClient; the saved rule model
        /// comes back in the reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelNotificationRule>> SaveNotificationRuleAsync(ModelNotificationRule notification)
        {
            using (var eventClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await eventClient.SaveNotificationRuleAsync(notification);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Maps to the notification client's GetNotificationRuleCollectionByOrgAndUserIdAsync; no
        /// org or user id is passed explicitly.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelNotificationRule>>> GetNotificationRulesAsync()
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.GetNotificationRuleCollectionByOrgAndUserIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// markAsListed is forwarded as given; this class keeps no record of which notifications
        /// were listed.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationsForUserAsync(bool markAsListed)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.GetNotificationCollectionByUserIdAsync(markAsListed);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// A null lastDateTime is forwarded as null; there is no default date substitution here.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.GetNotificationCollectionOnDemandByUserIdAsync(lastDateTime);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Same inputs as the on-demand fetch plus a debugLevel integer, but it returns a debug
        /// response model rather than a notification list.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelNotificationDebugResponse>> DebugGetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime, int debugLevel)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.DebugGetNotificationCollectionOnDemandByUserIdAsync(lastDateTime, debugLevel);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Passes the notification id model to GetNotificationEventItemCollectionByIdAsync and
        /// returns its event items.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelNotificationEventItem>>> GetEventsForNotificationAsync(ModelNotificationId notificationIds)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.GetNotificationEventItemCollectionByIdAsync(notificationIds);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Deletes notification rules described by a ModelNotificationDelete, the same model type
        /// that DeleteNotificationsAsync uses.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationRulesAsync(ModelNotificationDelete model)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.DeleteNotificationRulesAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Shares the delete model with DeleteNotificationRulesAsync but targets notifications
        /// instead of rules.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationsAsync(ModelNotificationDelete model)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.DeleteNotificationsAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Sends a notification update model unchanged and returns the processed string reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> UpdateNotificationsAsync(ModelNotificationUpdate model)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.UpdateNotificationsAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Reads the badge count model; nothing is cached, so every call is a fresh request.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelNotificationBadgeCount>> GetNotificationBadgeCountAsync()
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await notificationClient.GetNotificationBadgeCountAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelPositionExtended>>> GetLatestPositionCollectionByAssetAndDriverIdsAsync(IEnumerable<long> assetIds, IEnumerable<long> driverIds, bool fetchFromCache)
        {
            using (var positionClient = new TalsaTixFleetApiPositionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Both id lists are null-safe: null assetIds or driverIds become empty lists.
                // fetchFromCache is forwarded unchanged.
                var resp = await positionClient.GetLatestPositionCollectionByAssetAndDriverIdsAsync(assetIds ?? new List<long>(), driverIds ?? new List<long>(), fetchFromCache);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// tripId, viewMode and the nullable subTripId go to the position client unchanged.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelPosition>>> GetPositionCollectionByTripIdAsync(long tripId, int viewMode, long? subTripId)
        {
            using (var positionClient = new TalsaTixFleetApiPositionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await positionClient.GetPositionCollectionByTripIdAsync(tripId, viewMode, subTripId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Uses the location client, named trackingClient here, to list location types with no
        /// explicit org id.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithStringId>>> GetLocationTypeCollectionByOrgIdAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.GetLocationTypeCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves a location type item unchanged; the reply is a string.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveLocationTypeAsync(ModelGenericItemWithStringId locationType)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.SaveLocationTypeAsync(locationType);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Loads one location detail by id.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelLocationDetail>> GetLocationByIdAsync(long locationId)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.GetLocationByIdAsync(locationId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Lists full location details, while GetLocationSummaryCollectionByOrgIdAsync returns
        /// lighter id and name items.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelLocationDetail>>> GetLocationCollectionByOrgIdAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.GetLocationCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Lists location summaries as long-id generic items instead of full details.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithLongId>>> GetLocationSummaryCollectionByOrgIdAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.GetLocationSummaryCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Saves a location detail model unchanged and returns the processed string reply.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> SaveLocationAsync(ModelLocationDetail location)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.SaveLocationAsync(location);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Deletes a location by id through a fresh location client.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeleteLocationAsync(long locationId)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.DeleteLocationAsync(locationId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Reverse lookup: latitude and longitude are forwarded as doubles, and the reply uses the
        /// same latitude-longitude model as the forward lookup.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetAddressByLocationCoordinatesAsync(double latitude, double longitude)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.GetAddressByLocationCoordinatesAsync(latitude, longitude);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        /// <summary>
        /// Forward lookup from a free-text address, which is forwarded without trimming.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetLocationCoordinatesByAddressAsync(string address)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var resp = await trackingClient.GetLocationCoordinatesByAddressAsync(address);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // A null eventIds becomes an empty list. Null beforeTripId and afterTripId are
                // forwarded as null.
                var resp = await tripClient.GetTripCollectionByAssetIdAsync(assetId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Driver counterpart of the asset trip list, with the same null handling for
                // eventIds and the trip bounds.
                var resp = await tripClient.GetTripCollectionByDriverIdAsync(driverId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelSubTrip>>> GetSubTripCollectionByTripIdAsync(long tripId, int viewMode, IEnumerable<long> eventIds)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // tripId and viewMode are forwarded unchanged; a null eventIds becomes an empty
                // list.
                var resp = await tripClient.GetSubTripCollectionByTripIdAsync(tripId, viewMode, eventIds ?? new List<long>());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns trips and out-of-trip events together; eventIds gets the same
                // null-to-empty substitution.
                var resp = await tripClient.GetTripAndOutOfTripEventCollectionByAssetIdAsync(assetId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Driver counterpart of GetTripAndOutOfTripEventCollectionByAssetIdAsync, with
                // identical argument handling.
                var resp = await tripClient.GetTripAndOutOfTripEventCollectionByDriverIdAsync(driverId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Besides the trip bounds, the last cost entry id, last fuel entry id and last
                // entry date are forwarded unchanged. Only eventIds gets a null-to-empty
                // substitution.
                var resp = await tripClient.GetCombinedTripInformationCollectionByAssetIdAsync(assetId, eventIds ?? new List<long>(), beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Driver counterpart of the combined trip lookup, with identical handling of each
                // argument.
                var resp = await tripClient.GetCombinedTripInformationCollectionByDriverIdAsync(driverId, eventIds ?? new List<long>(), beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> UpdateTripClassificationAsync(long tripId, ModelTripClassificationType classification)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Sends the trip id and classification model together; the reply is a string.
                var resp = await tripClient.UpdateTripClassificationAsync(tripId, classification);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> UpdateTripParametersAsync(ModelTripUpdate model)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Sends a trip update model unchanged and returns the processed string reply.
                var resp = await tripClient.UpdateTripParametersAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCountry>>> GetCountryCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists countries through a selections client; no arguments are sent.
                var resp = await selectionClient.GetCountryCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelAssetType>>> GetAssetTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists asset types through a fresh selections client.
                var resp = await selectionClient.GetAssetTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelFuelType>>> GetFuelTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists fuel types; the list comes back inside the processed response.
                var resp = await selectionClient.GetFuelTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelAssetIconAndColor>> GetAssetIconAndColorCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns asset icons and colours as one model rather than a list.
                var resp = await selectionClient.GetAssetIconAndColorCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelMeasurementUnitType>>> GetMeasurementUnitTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists measurement unit types, the values behind
                // SessionParameters.MeasurementType.
                var resp = await selectionClient.GetMeasurementUnitTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelConsumptionUnitType>>> GetConsumptionUnitTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists consumption unit types, the values behind
                // SessionParameters.ConsumptionType.
                var resp = await selectionClient.GetConsumptionUnitTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCountryDisplayFormat>>> GetCountryDisplayFormatCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists country display formats through a fresh selections client.
                var resp = await selectionClient.GetCountryDisplayFormatCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCountryLanguage>>> GetCountryLanguageCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists country languages through a fresh selections client.
                var resp = await selectionClient.GetCountryLanguageCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCountryTimeZone>>> GetCountryTimeZoneCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists country time zones through a fresh selections client.
                var resp = await selectionClient.GetCountryTimeZoneCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelLocationColour>>> GetLocationColourCollectionAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Uses a selections client, though the local name is trackingClient, to list
                // location colours.
                var resp = await trackingClient.GetLocationColourCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelLocationShapeType>>> GetLocationShapeTypeCollectionAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists location shape types through a selections client, though the local name is
                // trackingClient.
                var resp = await trackingClient.GetLocationShapeTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelBasicSelectionItem>>> GetCostTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists cost types as basic selection items.
                var resp = await selectionClient.GetCostTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCurrencyTypeItem>>> GetCurrencyTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists currency types through a fresh selections client.
                var resp = await selectionClient.GetCurrencyTypeCollectionAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelRegionalSettings>> GetAllRegionalSettingsSelectionsAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns the regional settings selections together in one model.
                var resp = await selectionClient.GetAllRegionalSettingsSelectionsAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> GetUserConversionUnitAsync(CoreEnums.UnitType unitType, CoreEnums.ConsumptionType consumptionType, CoreEnums.MeasurementType measurementType)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The unit, consumption and measurement types come from the arguments, not from
                // the stored session values used by ConvertVolumeAsync.
                var resp = await utilitiesClient.GetUserConversionUnitAsync(unitType, consumptionType, measurementType);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelUnitOfMeasure>> ConvertVolumeAsync(ModelUnitOfMeasure currentVolume, string toLitreOrGallon)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The consumption and measurement types are read from SessionParameters, which
                // UpdateMobileApiParameters fills at login or refresh. Only the volume and the
                // target unit string come from the caller.
                var resp = await utilitiesClient.ConvertVolumeAsync(SessionParameters.ConsumptionType, SessionParameters.MeasurementType, currentVolume, toLitreOrGallon);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> PingServerAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The key argument is forwarded as it is; the reply is a string.
                var resp = await utilitiesClient.PingServerAsync(secretKey);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> GetServerVersionAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Same key-based call shape as PingServerAsync; the reply is the server version as
                // a string.
                var resp = await utilitiesClient.GetServerVersionAsync(secretKey);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelServerSettings>> GetServerSettingsAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns server settings as a model, with the key forwarded as it is.
                var resp = await utilitiesClient.GetServerSettingsAsync(secretKey);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelAppSettings>> GetAppSettingsAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns app settings as a model, with the key forwarded as it is.
                var resp = await utilitiesClient.GetAppSettingsAsync(secretKey);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> InvalidateCacheAsync(ModelInvalidate invalidateOptions)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Forwards the invalidate options model unchanged; no local cache in this class is
                // touched.
                var resp = await utilitiesClient.InvalidateCacheAsync(invalidateOptions);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelCostEntry>>> GetCostEntriesAsync(long assetId, DateTime fromDate, DateTime toDate)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The asset id and date range are forwarded unchanged; the DateTime values are not
                // converted here.
                var resp = await logbookClient.GetCostEntriesAsync(assetId, fromDate, toDate);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelCostEntry>> GetCostEntryAsync(long costEntryId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Loads one cost entry by id through a fresh logbook client.
                var resp = await logbookClient.GetCostEntryAsync(costEntryId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveCostEntryAsync(ModelCostEntry costEntry)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Saves a cost entry model unchanged and returns the processed string reply.
                var resp = await logbookClient.SaveCostEntryAsync(costEntry);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteCostEntryAsync(long costEntryId, long recurringCostId = 0)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // recurringCostId defaults to 0 and is always sent together with the entry id.
                var resp = await logbookClient.DeleteCostEntryAsync(costEntryId, recurringCostId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelFuelPurchaseEntry>>> GetFuelPurchaseEntryCollectionByDateRangeAsync(long assetId, DateTime fromDate, DateTime toDate)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The date range is forwarded unchanged, as in GetCostEntriesAsync.
                var resp = await logbookClient.GetFuelPurchaseEntryCollectionByDateRangeAsync(assetId, fromDate, toDate);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetFuelPurchaseEntryByIdAsync(long fuelEntryId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Loads one fuel purchase entry by its id.
                var resp = await logbookClient.GetFuelPurchaseEntryByIdAsync(fuelEntryId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetLastFuelPurchaseEntryAssetIdByIdAsync(long assetId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Takes an asset id and returns that asset's last fuel purchase entry.
                var resp = await logbookClient.GetLastFuelPurchaseEntryAssetIdByIdAsync(assetId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveFuelPurchaseEntryAsync(ModelFuelPurchaseEntry fuelEntry)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Saves a fuel purchase entry model unchanged.
                var resp = await logbookClient.SaveFuelPurchaseEntryAsync(fuelEntry);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteFuelPurchaseEntryAsync(long fuelEntryId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Deletes one fuel purchase entry by id.
                var resp = await logbookClient.DeleteFuelPurchaseEntryAsync(fuelEntryId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelSubscriptionSummary>> GetSubscriptionSummaryByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Reads the subscription summary with no explicit org id; the request relies on
                // the session parameters alone.
                var resp = await subscriptionClient.GetSubscriptionSummaryByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelSubscriptionStatementDetail>> GetSubscriptionStatementDetailByIdAsync(long statementId)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Loads one subscription statement's detail by statement id.
                var resp = await subscriptionClient.GetSubscriptionStatementDetailByIdAsync(statementId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionDetail>>> GetSubscriptionDetailCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists subscription details with no explicit org id.
                var resp = await subscriptionClient.GetSubscriptionDetailCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionStatement>>> GetSubscriptionStatementCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists subscription statements with no explicit org id.
                var resp = await subscriptionClient.GetSubscriptionStatementCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> HasSubscriptionsForAnyStateByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns a string answer to whether the org has subscriptions in any state.
                var resp = await subscriptionClient.HasSubscriptionsForAnyStateByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState subscriptionState)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The subscription state enum is forwarded unchanged; the answer comes back as a
                // string.
                var resp = await subscriptionClient.HasAnySubscriptionByOrgIdAndStateAsync(subscriptionState);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, CoreEnums.SubscriptionState>>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns a map from entity id to subscription state.
                var resp = await subscriptionClient.GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionEntityStatus>>> GetSubscriptionEntityStatusCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Lists entity status models rather than the id-to-state map above.
                var resp = await subscriptionClient.GetSubscriptionEntityStatusCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedSubscriptionEntityCollectionByDateAsync(DateTime commissionDate)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The commission date is forwarded unchanged; the reply is a list of ids.
                var resp = await subscriptionClient.GetCommissionedSubscriptionEntityCollectionByDateAsync(commissionDate);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImei>>>> GetSubscriptionImeiCollectionByIdListAsync(IEnumerable<long> subscriptionIds)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // subscriptionIds is forwarded as given, null included. The reply maps each id to
                // its IMEI list.
                var resp = await subscriptionClient.GetSubscriptionImeiCollectionByIdListAsync(subscriptionIds);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>>> GetSubscriptionImeiAssetDetailCollectionByIdListAsync(IEnumerable<long> subscriptionIds)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Same id handling as the IMEI lookup, but each list holds IMEI and asset detail
                // models.
                var resp = await subscriptionClient.GetSubscriptionImeiAssetDetailCollectionByIdListAsync(subscriptionIds);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelSubscriptionPaymentProfile>> GetPaymentProfileByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Reads the org's payment profile with no arguments.
                var resp = await subscriptionClient.GetPaymentProfileByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> HasValidSubscriptionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Returns a string answer to whether the org has a valid subscription.
                var resp = await subscriptionClient.HasValidSubscriptionByOrgIdAsync();
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeCollection>> GetDrivingEventCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // A null site list stays null, and any other list is copied into a new List before
                // sending. The variable name subscriptionClient aside, this is a dashboard client.
                var resp = await subscriptionClient.GetDrivingEventCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeDetailCollection>> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Same site-list handling as the event summary; eventTypeId selects one event
                // type's details.
                var resp = await subscriptionClient.GetDrivingEventDetailsCollectionByIdAsync(eventTypeId, entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventExportCollection>> GetDrivingEventExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Export form of the driving-event summary, with the same entity, date and site
                // arguments.
                var resp = await subscriptionClient.GetDrivingEventExportCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceCollection>> GetTripDistanceCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Same null-preserving site-list copy; the reply holds the trip distance
                // collection.
                var resp = await subscriptionClient.GetTripDistanceCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceDetailCollection>> GetTripDistanceDetailsCollectionByIdAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // dayStart and dayEnd are forwarded as zoned date-time models alongside the site
                // list.
                var resp = await subscriptionClient.GetTripDistanceDetailsCollectionByIdAsync(entityType, dateType, selectedSiteIdCollection?.ToList(), dayStart, dayEnd);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationCollection>> GetTripDurationCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Trip duration counterpart of the distance summary, with identical argument
                // handling.
                var resp = await subscriptionClient.GetTripDurationCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationDetailCollection>> GetTriDurationDetailsCollectionByIdAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Maps to the dashboard client's GetTriDurationDetailsCollectionByIdAsync, with
                // dayStart and dayEnd forwarded unchanged.
                var resp = await subscriptionClient.GetTriDurationDetailsCollectionByIdAsync(entityType, dateType, selectedSiteIdCollection?.ToList(), dayStart, dayEnd);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceExportCollection>> GetTripDistanceExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Export form of the trip distance summary.
                var resp = await subscriptionClient.GetTripDistanceExportCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationExportCollection>> GetTripDurationExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Export form of the trip duration summary.
                var resp = await subscriptionClient.GetTripDurationExportCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelReminderClassification>>> GetReminderClassificationCollectionByOrgIdAndCategoryAsync(CoreEnums.ReminderClassificationCategory category)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // The reminder classification category enum is forwarded unchanged.
                var resp = await reminderClient.GetReminderClassificationCollectionByOrgIdAndCategoryAsync(category);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelReminderDetail>>> GetReminderCollectionByOrgIdAsync(List<long> selectedSiteIds = null)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // selectedSiteIds defaults to null and is forwarded as null, with no empty-list
                // substitution.
                var resp = await reminderClient.GetReminderCollectionByOrgIdAsync(selectedSiteIds);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<ModelReminderDetail>> GetReminderDetailsByIdAsync(long reminderId)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Loads one reminder's detail model by id.
                var resp = await reminderClient.GetReminderDetailsByIdAsync(reminderId);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveReminderAsync(ModelReminderDetail model)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Saves a reminder detail model unchanged and returns the processed string reply.
                var resp = await reminderClient.SaveReminderAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveReminderClassificationAsync(ModelReminderClassification model)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Saves a reminder classification model unchanged.
                var resp = await reminderClient.SaveReminderClassificationAsync(model);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveReminderRecipientCollectionAsync(long reminderId, List<ModelReminderRecipient> modelCollection)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Sends the reminder id together with the whole recipient list in one request.
                var resp = await reminderClient.SaveReminderRecipientCollectionAsync(reminderId, modelCollection);
                return ProcessHttpWebApiResponse(resp);
            }
        }

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteReminderAsync(long reminderId)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // Deletes a reminder by id through a fresh reminder client.
                var resp = await reminderClient.DeleteReminderAsync(reminderId);
                return ProcessHttpWebApiResponse(resp);
            }
        }


        /// <summary>
        /// Updates the stored session token for subsequent API requests in client
        /// </summary>
        /// <param name="session">ModelSystemUserSession</param>
        private void UpdateMobileApiParameters(ModelSystemUserSession session, string userName)
        {
            // A null session model, or one without Session, leaves every stored value as it was;
            // this is how failed logins and refreshes are absorbed.
            if (session?.Session == null)
                return;

            // SystemUser is read with no null check a few lines below, so a reply that carries
            // Session must also carry SystemUser.
            SessionParameters.SystemUserType = session.SystemUserType;
            SessionParameters.UserName = session.Session.UserName;
            SessionParameters.SessionToken = session.Session.SessionToken;
            SessionParameters.AccountId = session.Session.AccountId;
            SessionParameters.ConsumptionType = session.SystemUser.ConsumptionType;
            SessionParameters.MeasurementType = session.SystemUser.MeasurementType;

            // Order matters: the session's name is stored first, then a non-blank caller name
            // replaces it. Example: a login typed as "fleetadmin" with a reply name "FleetAdmin"
            // stores "fleetadmin", while a refresh passes null and keeps "FleetAdmin".
            if (!string.IsNullOrWhiteSpace(userName))
                SessionParameters.UserName = userName;

            // If both the caller's name and the session's name are blank, the stored name stays
            // blank.
            if (string.IsNullOrWhiteSpace(SessionParameters.UserName))
                SessionParameters.UserName = session.Session?.UserName;
        }
        #endregion Methods
    }
}

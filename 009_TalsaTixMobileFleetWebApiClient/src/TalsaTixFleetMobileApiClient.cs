using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Clients;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder;
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Fleet.WebApi.Client
{
    /// <summary>
    /// Takes its transport, session state, server selection and response handling from
    /// MobileWebApiClientBase. This class adds the endpoint wrappers, the org-session reload, the
    /// group-authorization override and the private step that copies a login result into
    /// SessionParameters.
    /// </summary>
    public class TalsaTixFleetMobileApiClient : MobileWebApiClientBase, ITalsaTixFleetMobileApiClient, IDisposable
    {
        #region Constructors
        /// <summary>
        /// All configuration goes straight to the base constructor. Nothing else is initialized
        /// here, so SessionParameters, ServersList and CurrentServerInstance start in whatever
        /// state the base leaves them.
        /// </summary>
        public TalsaTixFleetMobileApiClient(HttpClientOptions options) : base(options) { }
        #endregion

        #region Properties
        /// <summary>
        /// The explicit interface members below expose the base class state and operations under
        /// the ITalsaTixFleetMobileApiClient contract.
        /// </summary>
        string ITalsaTixFleetMobileApiClient.SessionToken => SessionToken;
        bool ITalsaTixFleetMobileApiClient.HasValidSession => HasValidSession;
        ITalsaTixMobileWebApiParameters ITalsaTixFleetMobileApiClient.SessionParameters => SessionParameters;

        ModelServerEnvironment ITalsaTixFleetMobileApiClient.CurrentServerInstance => CurrentServerInstance;

        /// <summary>
        /// Forwarding to the inherited method keeps interface callers and base-class callers on the
        /// same code path. orgId travels unchanged with the chosen environment.
        /// </summary>
        Task ITalsaTixFleetMobileApiClient.UpdateCurrentServerInstanceAsync(ModelServerEnvironment currentServerInstance, long orgId)
        {
            return UpdateCurrentServerInstanceAsync(currentServerInstance, orgId);
        }

        /// <summary>
        /// Returns the subset of IDs that the base method keeps. RunAuthorizeByGroupIdsAsync
        /// applies this same filter before it decides whether to call the server at all.
        /// </summary>
        List<int> ITalsaTixFleetMobileApiClient.AuthorizeByPermissionIdsAndPlatformType(List<int> permissionIds)
        {
            return AuthorizeByPermissionIdsAndPlatformType(permissionIds);
        }

        /// <summary>
        /// Single-ID form of the filter above, forwarded to the base method unchanged.
        /// </summary>
        bool ITalsaTixFleetMobileApiClient.AuthorizeByPermissionIdAndPlatformType(int permissionIds)
        {
            return AuthorizeByPermissionIdAndPlatformType(permissionIds);
        }

        /// <summary>
        /// ReloadSystemUserOrgSessionAsync uses the same base call to fill ServersList whenever
        /// that list is null or empty.
        /// </summary>
        Task<List<ModelServerEnvironment>> ITalsaTixFleetMobileApiClient.GetServerEnvironmentCollectionAsync()
        {
            return GetServerEnvironmentCollectionAsync();
        }

        /// <summary>
        /// Maps IDisposable for this class onto the base implementation. The typed per-call clients
        /// are disposed by their own using blocks, not here.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Points the client at a named environment and platform, asks the server to reload the org
        /// session, and then syncs SystemUserType from the result. The environment is matched on
        /// EnvironmentName and PlatformType together. orgId reaches the server only through
        /// UpdateCurrentServerInstanceAsync, and only when a matching environment exists.
        /// </summary>
        public async Task<ModelSystemUserOrgSession> ReloadSystemUserOrgSessionAsync(long orgId, string environmentName, CoreEnums.TalsaTixPlatformType platformType)
        {
	        try
	        {
		        // Lazy load: a null or empty list triggers one fetch, and a populated list is
		        // reused as is. Environments added on the server after that fetch are not seen
		        // until the list is emptied.
		        if (ServersList == null || ServersList.Count == 0)
		        {
			        ServersList = await GetServerEnvironmentCollectionAsync();
		        }

		        // When nothing matches, FirstOrDefault leaves CurrentServerInstance null. The ==
		        // comparison on strings is ordinal, so a name that differs only in letter case
		        // does not match. The previous instance is overwritten in either case.
		        CurrentServerInstance = ServersList.FirstOrDefault(s =>
			        s.EnvironmentName == environmentName && s.PlatformType == platformType);
		        // With no match the update is skipped, so orgId is never applied. The session
		        // client below is then built from ServerInstanceCheckAndGet while
		        // CurrentServerInstance is null.
		        if (CurrentServerInstance != null)
		        {
			        await UpdateCurrentServerInstanceAsync(CurrentServerInstance, orgId);
		        }

		        // The session client is created after the server switch, so the PeregrineUrl it
		        // reads belongs to the newly selected environment.
		        using (var sessionClient = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl,
			               GetSessionParameters()))
		        {
			        // Unlike the login methods, this response goes through
			        // ProcessHttpWebApiResponse before IsSuccessful and Data are read.
			        var response =ProcessHttpWebApiResponse<ModelSystemUserOrgSession>(await sessionClient.ReloadOrgSessionOnChangeAsync());

			        if (response.IsSuccessful && response.Data.SystemUserType != SessionParameters.SystemUserType)
			        {
				        SessionParameters.SystemUserType = response.Data.SystemUserType;
			        }

			        // When Data is present, SystemUserType takes the server value; when Data is
			        // null, the existing value is kept. HasAuthorizedPermissionTypeAsync and
			        // GetAuthorizedSiteCollectionByPermissionTypeAsync later send this value to
			        // the server.
			        SessionParameters.SystemUserType = response.Data?.SystemUserType ?? SessionParameters.SystemUserType;
			        // Returns null when the response carries no Data, so callers must handle a
			        // null session.
			        return response.Data;
		        }
	        }
	        catch (Exception e)
	        {
		        // Only a second-level inner exception is examined. Exceptions wrapped once, or not
		        // wrapped at all, fall through to the plain rethrow below.
		        if (e.InnerException?.InnerException != null)
		        {
			        // Contains is ordinal and case-sensitive, so a message with "Connection"
			        // capitalized does not match. On a match, the new exception carries only a
			        // message naming the environment, and the original exception is not attached
			        // as its InnerException.
			        if(e.InnerException?.InnerException.Message.Contains("connection") ?? false)
			        {
				        throw new Exception($"Cant establish a connection to: {environmentName}");
			        }
		        }
		        // A bare throw keeps the original stack trace for every other failure, including
		        // failures from the server-list fetch and the server switch.
		        throw;
	        }
        }

        /// <summary>
        /// Returns, for each distinct requested permission ID, the group IDs the server authorizes.
        /// A permission gets an empty list when the server returned nothing for it or was never
        /// asked. Example: permissionIds [5, 7], the filter keeps [5], and the server returns {5:
        /// [10, 11]}; the result is {5: [10, 11], 7: []}.
        /// </summary>
        public override async Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> RunAuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                ITalsaTixHttpResponseModel<Dictionary<int, List<long>>> authPermissionsResp = null;
                var result= new Dictionary<int, List<long>>();
                // The request carries the filtered permission IDs rather than the caller's list.
                // groupIds are sent unchanged.
                var req = new DtoReqAuthorizeByIds()
                {
                    GroupIds = groupIds,
                    PermissionIds = AuthorizeByPermissionIdsAndPlatformType(permissionIds)
                };
                // When the filter removes every ID, the server is not called and
                // authPermissionsResp stays null.
                if (req.PermissionIds.Count > 0)
                {
                    authPermissionsResp = await systemUserClient.AuthorizeByGroupIdsAsync(req);
                }
                // Keys come from the original, unfiltered list, so filtered-out permissions still
                // appear with empty lists. Duplicate IDs do no harm: ContainsKey prevents a second
                // Add, and the copy from the response is simply repeated.
                permissionIds.ForEach(p =>
                {
                    if (!result.ContainsKey(p)) result.Add(p, new List<long>());
                    // ToList creates a new list for each key, so the returned dictionary shares no
                    // list instances with the server response. Server keys that are not in
                    // permissionIds are dropped.
                    if (authPermissionsResp?.Data!=null && authPermissionsResp.Data.ContainsKey(p))result[p] = authPermissionsResp.Data[p].ToList();
                });
                // No server call was made, so the local result is wrapped in a new response model.
                // Callers therefore always get a non-null response.
                if (authPermissionsResp == null)
                {
                    authPermissionsResp = new TalsaTixHttpResponseModel<Dictionary<int, List<long>>>(result);
                }
                else
                {
                    // A server call was made: the response's other fields are kept and only Data
                    // is replaced with the normalized dictionary, even when the server's Data was
                    // null.
                    authPermissionsResp.Data = result;
                }

                return authPermissionsResp;
            }
        }
        
        /// <summary>
        /// Unwraps Data from the overridden run method above, so the dictionary holds one key per
        /// distinct requested permission ID.
        /// </summary>
        public async Task<Dictionary<int, List<long>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds)
        {
            var result= (await RunAuthorizeByGroupIdsAsync(permissionIds, groupIds)).Data;
            
            return result;
        }
        
        /// <summary>
        /// Delegates to the inherited RunAuthorizeByPermissionIdAsync and returns only its
        /// BooleanData, discarding the rest of the response.
        /// </summary>
        public async Task<bool> AuthorizeByPermissionIdAsync(int permissionId, long groupId)
        {
            return (await RunAuthorizeByPermissionIdAsync(permissionId, groupId)).BooleanData;
        }

        /// <summary>
        /// Returns only the Data dictionary of the inherited run method, for one permission checked
        /// against the given groupIds.
        /// </summary>
        public async Task<Dictionary<long, bool>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> groupIds)
        {
            return (await RunAuthorizeByPermissionAndGroupIdsAsync(permissionId, groupIds)).Data;
        }

        /// <summary>
        /// Returns only the Data dictionary of the inherited run method, for several permissions
        /// checked against one group.
        /// </summary>
        public async Task<Dictionary<int, bool>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId)
        {
            return (await RunAuthorizeByPermissionIdsAndGroupAsync(permissionIds, groupId)).Data;
        }
        

        #endregion

        #region Sessions

        /// <summary>
        /// Logs in against the current server and copies the returned session into
        /// SessionParameters. An orgId of 0 keeps the OrgId already stored, and any other value
        /// replaces it before the call. The server receives SessionParameters.OrgId,
        /// EnvironmentName and PlatformType as they stand at that moment.
        /// </summary>
        public async Task<ModelSystemUserSession> LoginAsync(string username, string password, bool rememberMe, long orgId)
        {
	        // This is why LogoutAsync resets OrgId to 0: a later login with orgId 0 then sends 0
	        // instead of the previous org.
	        if (orgId != 0)
	        {
		        SessionParameters.OrgId= orgId;
	        }
            // OrgId has already been updated at this point, so both GetSessionParameters and the
            // login arguments run after the change.
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // This response is not passed through ProcessHttpWebApiResponse; its Data is read
                // directly.
                var response = await client.LoginAsync(username, password, rememberMe,
                    SessionParameters.OrgId, SessionParameters.EnvironmentName, SessionParameters.PlatformType);

                // The username the caller typed takes precedence over the one in the session. If
                // Data is null or has no Session, SessionParameters stay unchanged and null is
                // returned.
                UpdateMobileApiParameters(response.Data, username);

                return response.Data;
            }
        }

        /// <summary>
        /// Exchanges a stored token for a fresh session. Passing null as userName makes
        /// SessionParameters.UserName come from the refreshed session instead of being kept from
        /// the earlier login.
        /// </summary>
        public async Task<ModelSystemUserSession> LoginRefreshAsync(string sessionToken)
        {
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                // As with login, the raw response is used directly rather than passed through
                // ProcessHttpWebApiResponse.
                var response = await client.LoginRefreshAsync(sessionToken);

                UpdateMobileApiParameters(response.Data, null);

                return response.Data;
            }
        }

        /// <summary>
        /// Token and OrgId are cleared only after the server call returns. If the call throws, the
        /// awaited exception skips the clearing and the session stays populated.
        /// </summary>
        public async Task<bool> LogoutAsync()
        {
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await client.LogoutAsync();

                // UserName, SystemUserType and the unit types are left in place; only the token
                // and the org are reset.
                SessionParameters.SessionToken = "";
                SessionParameters.OrgId = 0;

                return response.BooleanData;
            }
        }

        /// <summary>
        /// The email address is sent exactly as given, and BooleanData of the processed response is
        /// returned.
        /// </summary>
        public async Task<bool> SendForgotPasswordEmailAsync(string emailAddress)
        {
            using (var client = new TalsaTixFleetApiSessionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await client.SendForgotPasswordEmailAsync(emailAddress);

                return ProcessHttpWebApiResponse(response).BooleanData;
            }
        }

        /// <summary>
        /// Clears only the token and makes no server call, unlike LogoutAsync, which also resets
        /// OrgId. The assignment runs on a thread-pool thread through Task.Run.
        /// </summary>
        public async Task ResetSessionTokenAsync()
        {
            await Task.Run(() => SessionParameters.SessionToken = string.Empty);
        }

        #endregion

        #region Drivers
        /// <summary>
        /// Builds the client with org-specific parameters and stores orgId in
        /// SessionParameters.OrgId. Later readers of that field, such as LoginAsync with orgId 0,
        /// therefore see this org.
        /// </summary>
        public async Task<List<ModelDriver>> GetDriverCollectionByOrgIdAsync(long orgId)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                // The store happens before the request is awaited, so it stays in place even if
                // the request fails.
                SessionParameters.OrgId = orgId;
                var response = await driverClient.GetDriverCollectionByOrgIdAsync(orgId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Same org handling as the driver collection: org-specific client parameters, then orgId
        /// stored in SessionParameters before the request.
        /// </summary>
        public async Task<List<ModelSiteDriverCollection>> GetSiteDriverCollectionByOrgIdAsync(long orgId)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                SessionParameters.OrgId = orgId;
                var response = await driverClient.GetSiteDriverCollectionByOrgIdAsync(orgId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Passes assetId to the driver client's image lookup and returns the processed image
        /// model, which may be null if the response has no Data.
        /// </summary>
        public async Task<ModelGenericImage> GetDriverImageByIdAsync(long assetId)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await driverClient.GetDriverImageByIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response exactly as the server produced
        /// it.
        /// </summary>
        public async Task<string> SaveDriverImageAsync(ModelGenericImage model)
        {
            using (var driverClient = new TalsaTixFleetApiDriverClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await driverClient.SaveDriverImageAsync(model);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region System Users

        /// <summary>
        /// Takes no org argument, unlike the driver and asset collection calls, so nothing is
        /// written to SessionParameters.OrgId.
        /// </summary>
        public async Task<List<ModelSystemUser>> GetSystemUserCollectionByOrgIdAsync()
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.GetSystemUserCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Fetches a single user by ID and returns the processed Data.
        /// </summary>
        public async Task<ModelSystemUser> GetSystemUserByIdAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.GetSystemUserByIdAsync(userId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// The raw response goes to the inherited UpdateUserSessionToken before Data is returned.
        /// It is not passed through ProcessHttpWebApiResponse.
        /// </summary>
        public async Task<ModelSystemUser> SaveSystemUserAsync(ModelSystemUser model)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.SaveSystemUserAsync(model);
                UpdateUserSessionToken(response);
                return response.Data;

            }
        }

        /// <summary>
        /// Returns the processed picture model for the given user ID.
        /// </summary>
        public async Task<ModelSystemUserPicture> GetSystemUserPictureByIdAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.GetSystemUserPictureByIdAsync(userId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveSystemUserPictureAsync(ModelSystemUserPicture model)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.SaveSystemUserPictureAsync(model);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed delete response.
        /// </summary>
        public async Task<bool> DeleteSystemUserAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.DeleteSystemUserAsync(userId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns the status as the string Data of the processed response.
        /// </summary>
        public async Task<string> GetSystemUserStatusByIdAsync(long userId)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.GetSystemUserStatusByIdAsync(userId);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Sends the password together with the current and new username.
        /// SessionParameters.UserName is not updated here, even when BooleanData is true.
        /// </summary>
        public async Task<bool> UpdateSystemUsernameByIdAsync(string userPassword, long currentUserId, string currentUsername, string newUsername)
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.UpdateSystemUsernameByIdAsync(userPassword, currentUserId, currentUsername, newUsername);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns the permission types as processed Data; no session value is sent beyond the
        /// client parameters.
        /// </summary>
        public async Task<List<ModelSystemUserPermissionType>> GetSystemUserPermissionTypeCollectionAsync()
        {
            using (var systemUserClient = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await systemUserClient.GetSystemUserPermissionTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Sends the SystemUserType stored by login or org reload together with permissionId.
        /// Before either of those runs, the property's default value is sent.
        /// </summary>
        public async Task<bool> HasAuthorizedPermissionTypeAsync(int permissionId)
        {
            using (var client = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await client.HasAuthorizedPermissionTypeAsync(SessionParameters.SystemUserType, permissionId);
                return ProcessHttpWebApiResponse(response).BooleanData;
            }


        }

        /// <summary>
        /// Uses the same stored SystemUserType as HasAuthorizedPermissionTypeAsync, but returns the
        /// list of site IDs instead of a boolean.
        /// </summary>
        public async Task<List<long>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId)
        {
            using (var client = new TalsaTixFleetApiSystemUserClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await client.GetAuthorizedSiteCollectionByPermissionTypeAsync(SessionParameters.SystemUserType, permissionId);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        #endregion

        #region Assets
        /// <summary>
        /// Returns the processed asset detail for one asset ID.
        /// </summary>
        public async Task<ModelAssetDetail> GetAssetDetailByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetAssetDetailByIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// A null siteIdList becomes an empty list before sending, so the server always receives a
        /// collection.
        /// </summary>
        public async Task<List<ModelAsset>> GetAssetCollectionBySiteIdListAsync(IEnumerable<long> siteIdList)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
        {
                var response = await assetClient.GetAssetCollectionBySiteIdListAsync(siteIdList??new List<long>());
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        /// <summary>
        /// Wraps one siteId in a list and reuses the list overload, so both share the same client
        /// and null handling.
        /// </summary>
        public async Task<List<ModelAsset>> GetAssetCollectionBySiteIdAsync(long siteId)
        {
            return await GetAssetCollectionBySiteIdListAsync(new List<long>() { siteId });
        }

        /// <summary>
        /// includeDecommissioned defaults to false. orgId is used for the client parameters and
        /// stored in SessionParameters.OrgId before the request, as in the driver collection calls.
        /// </summary>
        public async Task<List<ModelAsset>> GetAssetCollectionByOrgIdAsync(long orgId, bool includeDecommissioned =false)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                SessionParameters.OrgId = orgId;
                var response = await assetClient.GetAssetCollectionByOrgIdAsync(orgId, includeDecommissioned);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveAssetAsync(ModelAssetDetail model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.SaveAssetAsync(model);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Sends both siteId and assetId, and returns BooleanData of the processed delete response.
        /// </summary>
        public async Task<bool> DeleteAssetAsync(long siteId,long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.DeleteAssetAsync(siteId, assetId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Sends assetId along with regNumber and returns BooleanData of the processed response.
        /// </summary>
        public async Task<bool> IsAssetRegNumberUniqueByOrgIdAsync(long assetId, string regNumber)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.IsAssetRegNumberUniqueByOrgIdAsync(assetId, regNumber);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }

        }

        /// <summary>
        /// Calls the asset client for the config groups of one asset and returns the processed
        /// list.
        /// </summary>
        public async Task<List<ModelConfigGroup>> GetConfigGroupCollectionByAssetIdAsync(long assetId)
        {
            using (var selectionClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetConfigGroupCollectionByAssetIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed image model for the asset.
        /// </summary>
        public async Task<ModelGenericImage> GetAssetImageByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetAssetImageByIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed image save response.
        /// </summary>
        public async Task<string> SaveAssetImageAsync(ModelGenericImage model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.SaveAssetImageAsync(model);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// The VIN string is sent as given, and the processed details model is returned.
        /// </summary>
        public async Task<ModelAssetVinDetails> GetAssetVinDetailsByVinNumberAsync(string vinNumber)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetAssetVinDetailsByVinNumberAsync(vinNumber);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region Mobile Device

        /// <summary>
        /// Sends the odometer model through the asset client and returns BooleanData.
        /// </summary>
        public async Task<bool> UpdateAssetOdometerAsync(ModelOdometer model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.UpdateAssetOdometerAsync(model);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns the processed device detail for the asset.
        /// </summary>
        public async Task<ModelAssetDeviceDetail> GetAssetDeviceDetailByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetAssetDeviceDetailByIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed default event thresholds for the asset's device.
        /// </summary>
        public async Task<ModelAssetDeviceEventThreshold> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetAssetDeviceEventThresholdDefaultsByIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Takes no arguments; the device type list comes back as processed Data.
        /// </summary>
        public async Task<List<ModelAssetMobileDeviceType>> GetAvailableAssetMobileDeviceTypeCollectionAsync()
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetAvailableAssetMobileDeviceTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Data arrives as a string and is turned into MobileDeviceRegistrationStatus by the
        /// StringToEnum extension, so the caller gets a status value rather than text.
        /// </summary>
        public async Task<CoreEnums.MobileDeviceRegistrationStatus> SaveAssetDeviceDetailAsync(ModelAssetDeviceDetail model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.SaveAssetDeviceDetailAsync(model);
                return ProcessHttpWebApiResponse(response).Data.StringToEnum<CoreEnums.MobileDeviceRegistrationStatus>();
            }
        }

        /// <summary>
        /// Same string-to-status conversion as SaveAssetDeviceDetailAsync, but through a different
        /// asset endpoint.
        /// </summary>
        public async Task<CoreEnums.MobileDeviceRegistrationStatus> AddOrUpdateMobileUnitAsync(ModelAssetDeviceDetail model)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.AddOrUpdateMobileUnitAsync(model);
                return ProcessHttpWebApiResponse(response).Data.StringToEnum<CoreEnums.MobileDeviceRegistrationStatus>();
            }
        }

        /// <summary>
        /// Returns BooleanData for one asset ID.
        /// </summary>
        public async Task<bool> IsAssetDeviceCommissionedAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.IsAssetDeviceCommissionedAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns the IDs of commissioned assets as processed Data.
        /// </summary>
        public async Task<List<long>> GetCommissionedAssetCollectionAsync()
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.GetCommissionedAssetCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed delete response.
        /// </summary>
        public async Task<bool> DeleteAssetDeviceAsync(long assetId)
        {
            using (var assetClient = new TalsaTixFleetApiAssetClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await assetClient.DeleteAssetDeviceAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }
        #endregion

        #region Groups

        /// <summary>
        /// Uses org-specific client parameters for orgId but, unlike the driver and asset
        /// collection calls, does not store orgId in SessionParameters.
        /// </summary>
        public async Task<ModelOrganisationDetail> GetOrganisationDetailByIdAsync(long orgId)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                var response = await groupClient.GetOrganisationDetailByIdAsync(orgId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Takes no user argument, so the user is whatever the client's session parameters
        /// identify.
        /// </summary>
        public async Task<List<ModelOrganisation>> GetOrganisationCollectionByUserIdAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetOrganisationCollectionByUserIdAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// orgIdList is forwarded without a null check, unlike the asset site-list method, which
        /// substitutes an empty list.
        /// </summary>
        public async Task<List<ModelOrganisation>> GetOrganisationCollectionByOrgIdListAsync(IEnumerable<long> orgIdList)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetOrganisationCollectionByOrgIdListAsync(orgIdList);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveOrganisationAsync(ModelOrganisationDetail model)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.SaveOrganisationAsync(model);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed classification collection; no org argument is passed.
        /// </summary>
        public async Task<ModelOrgClassificationCollection> GetOrgClassificationCollectionByOrgIdAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetOrgClassificationCollectionByOrgIdAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed assistance numbers model.
        /// </summary>
        public async Task<ModelMedicalAndRoadsideAssist> GetMedicalAndRoadsideAssistNumbersAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetMedicalAndRoadsideAssistNumbersAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed site detail for one site ID.
        /// </summary>
        public async Task<ModelSiteDetail> GetSiteDetailByIdAsync(long siteId)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetSiteDetailByIdAsync(siteId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Like GetOrganisationDetailByIdAsync, this uses org-specific parameters for the client
        /// without writing orgId to SessionParameters.
        /// </summary>
        public async Task<List<ModelSite>> GetSiteCollectionByOrgIdAsync(long orgId)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters(orgId)))
            {
                var response = await groupClient.GetSiteCollectionByOrgIdAsync(orgId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// siteIdList is forwarded without a null check, unlike
        /// GetAssetCollectionBySiteIdListAsync.
        /// </summary>
        public async Task<List<ModelSite>> GetSiteCollectionBySiteIdListAsync(IEnumerable<long> siteIdList)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetSiteCollectionBySiteIdListAsync(siteIdList);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveSiteAsync(ModelSiteDetail model)
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.SaveSiteAsync(model);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the combined organisation and site collection as processed Data.
        /// </summary>
        public async Task<ModelOrgAndSiteCollection> GetOrgAndSiteCollectionByUserIdAsync()
        {
            using (var groupClient = new TalsaTixFleetApiGroupClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await groupClient.GetOrgAndSiteCollectionByUserIdAsync();

                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region Tracking

        /// <summary>
        /// lastTripId, lastPositionId and lastIsAssetInTrip are forwarded unchanged with assetId,
        /// and the processed track model is returned.
        /// </summary>
        public async Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip)
        {
            using (var avlClient = new TalsaTixFleetApiAvlClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await avlClient.GetAvlCollectionByAssetIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetInTrip);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Same argument list as the asset version, forwarded to the driver endpoint; the first
        /// parameter keeps the name assetId.
        /// </summary>
        public async Task<ModelTrack> GetAvlCollectionByDriverIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip)
        {
            using (var avlClient = new TalsaTixFleetApiAvlClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await avlClient.GetAvlCollectionByDriverIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetInTrip);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region Device

        /// <summary>
        /// Register and deregister share one device client type, and each returns BooleanData of
        /// the processed response.
        /// </summary>
        public async Task<bool> RegisterDeviceToken(ModelDeviceToken deviceToken)
        {
            using (var deviceClient = new TalsaTixFleetApiDeviceClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await deviceClient.RegisterDeviceTokenAsync(deviceToken);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Same shape as RegisterDeviceToken, calling the deregistration endpoint with the same
        /// token model.
        /// </summary>
        public async Task<bool> DeRegisterDeviceToken(ModelDeviceToken deviceToken)
        {
            using (var deviceClient = new TalsaTixFleetApiDeviceClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await deviceClient.DeRegisterDeviceTokenAsync(deviceToken);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Returns the processed event list; no org argument is passed.
        /// </summary>
        public async Task<List<ModelEvent>> GetEventCollectionByOrgIdAsync()
        {
            using (var eventClient = new TalsaTixFleetApiEventClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await eventClient.GetEventCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// A null eventIds becomes an empty list. subTripId may stay null and is forwarded as is,
        /// along with viewMode and hasEndDate.
        /// </summary>
        public async Task<List<ModelEventItem>> GetEventItemCollectionByTripIdAsync(IEnumerable<long> eventIds, long tripId, int viewMode, long? subTripId, bool hasEndDate)
        {
            using (var eventClient = new TalsaTixFleetApiEventClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await eventClient.GetEventItemCollectionByTripIdAsync(eventIds ?? new List<long>(), tripId, viewMode, subTripId, hasEndDate);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }
        #endregion

        #region Notifications

        /// <summary>
        /// Returns the saved rule as processed Data rather than a string or boolean.
        /// </summary>
        public async Task<ModelNotificationRule> SaveNotificationRuleAsync(ModelNotificationRule notification)
        {
            using (var eventClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await eventClient.SaveNotificationRuleAsync(notification);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed rule list from the notification client.
        /// </summary>
        public async Task<List<ModelNotificationRule>> GetNotificationRulesAsync()
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.GetNotificationRuleCollectionByOrgAndUserIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// markAsListed is forwarded unchanged, and the processed notifications are returned.
        /// </summary>
        public async Task<List<ModelNotification>> GetNotificationsForUserAsync(bool markAsListed)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.GetNotificationCollectionByUserIdAsync(markAsListed);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// A null lastDateTime is forwarded as null, and the processed list is returned.
        /// </summary>
        public async Task<List<ModelNotification>> GetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.GetNotificationCollectionOnDemandByUserIdAsync(lastDateTime);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Forwards lastDateTime and debugLevel, and returns the processed debug response model.
        /// </summary>
        public async Task<ModelNotificationDebugResponse> DebugGetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime, int debugLevel)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.DebugGetNotificationCollectionOnDemandByUserIdAsync(lastDateTime, debugLevel);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Sends the notification ID model and returns the processed event items.
        /// </summary>
        public async Task<List<ModelNotificationEventItem>> GetEventsForNotificationAsync(ModelNotificationId notificationIds)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.GetNotificationEventItemCollectionByIdAsync(notificationIds);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed rule-delete response.
        /// </summary>
        public async Task<bool> DeleteNotificationRulesAsync(ModelNotificationDelete model)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.DeleteNotificationRulesAsync(model);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed notification-delete response.
        /// </summary>
        public async Task<bool> DeleteNotificationsAsync(ModelNotificationDelete model)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.DeleteNotificationsAsync(model);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed update response.
        /// </summary>
        public async Task<bool> UpdateNotificationsAsync(ModelNotificationUpdate model)
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.UpdateNotificationsAsync(model);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Returns the processed badge-count model.
        /// </summary>
        public async Task<ModelNotificationBadgeCount> GetNotificationBadgeCountAsync()
        {
            using (var notificationClient = new TalsaTixFleetApiNotificationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await notificationClient.GetNotificationBadgeCountAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }
        #endregion

        #region Positions

        /// <summary>
        /// Each ID list is null-coalesced to an empty list on its own, so a caller can pass only
        /// assets or only drivers. fetchFromCache is forwarded unchanged.
        /// </summary>
        public async Task<List<ModelPositionExtended>> GetLatestPositionCollectionByAssetAndDriverIdsAsync(IEnumerable<long> assetIds, IEnumerable<long> driverIds, bool fetchFromCache)
        {
            using (var positionClient = new TalsaTixFleetApiPositionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await positionClient.GetLatestPositionCollectionByAssetAndDriverIdsAsync(assetIds ?? new List<long>(), driverIds ?? new List<long>(), fetchFromCache);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// subTripId may be null and is forwarded as is, with viewMode.
        /// </summary>
        public async Task<List<ModelPosition>> GetPositionCollectionByTripIdAsync(long tripId, int viewMode, long? subTripId)
        {
            using (var positionClient = new TalsaTixFleetApiPositionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await positionClient.GetPositionCollectionByTripIdAsync(tripId, viewMode, subTripId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        #endregion

        #region Locations

        /// <summary>
        /// Returns the processed location types.
        /// </summary>
        public async Task<List<ModelGenericItemWithStringId>> GetLocationTypeCollectionByOrgIdAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationTypeCollectionByOrgIdAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveLocationTypeAsync(ModelGenericItemWithStringId locationType)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.SaveLocationTypeAsync(locationType);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed location detail for one ID.
        /// </summary>
        public async Task<ModelLocationDetail> GetLocationByIdAsync(long locationId)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationByIdAsync(locationId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed detail list; no org argument is passed.
        /// </summary>
        public async Task<List<ModelLocationDetail>> GetLocationCollectionByOrgIdAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationCollectionByOrgIdAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed summary items with long IDs.
        /// </summary>
        public async Task<List<ModelGenericItemWithLongId>> GetLocationSummaryCollectionByOrgIdAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationSummaryCollectionByOrgIdAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveLocationAsync(ModelLocationDetail location)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.SaveLocationAsync(location);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed delete response.
        /// </summary>
        public async Task<bool> DeleteLocationAsync(long locationId)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.DeleteLocationAsync(locationId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Latitude and longitude are sent as given, and the processed result model is returned.
        /// </summary>
        public async Task<ModelLatitudeLongitude> GetAddressByLocationCoordinatesAsync(double latitude, double longitude)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetAddressByLocationCoordinatesAsync(latitude, longitude);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// The address string is sent as given, and the processed coordinates are returned.
        /// </summary>
        public async Task<ModelLatitudeLongitude> GetLocationCoordinatesByAddressAsync(string address)
        {
            using (var trackingClient = new TalsaTixFleetApiLocationClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationCoordinatesByAddressAsync(address);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region Trips
        /// <summary>
        /// A null eventIds becomes an empty list. beforeTripId and afterTripId may be null and are
        /// forwarded unchanged.
        /// </summary>
        public async Task<List<ModelTrip>> GetTripCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetTripCollectionByAssetIdAsync(assetId, eventIds??new List<long>(), beforeTripId, afterTripId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Driver counterpart of the asset trip query, with the same null handling for eventIds.
        /// </summary>
        public async Task<List<ModelTrip>> GetTripCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetTripCollectionByDriverIdAsync(driverId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// A null eventIds becomes an empty list; tripId and viewMode are forwarded unchanged.
        /// </summary>
        public async Task<List<ModelSubTrip>> GetSubTripCollectionByTripIdAsync(long tripId, int viewMode, IEnumerable<long> eventIds)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetSubTripCollectionByTripIdAsync(tripId, viewMode, eventIds ?? new List<long>());
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Same null handling as the asset trip query, returning trips together with out-of-trip
        /// events.
        /// </summary>
        public async Task<ModelTripAndEventItemCollection> GetTripAndOutOfTripEventCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetTripAndOutOfTripEventCollectionByAssetIdAsync(assetId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Driver counterpart of the method above, with the same null handling.
        /// </summary>
        public async Task<ModelTripAndEventItemCollection> GetTripAndOutOfTripEventCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetTripAndOutOfTripEventCollectionByDriverIdAsync(driverId, eventIds ?? new List<long>(), beforeTripId, afterTripId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Only eventIds is null-coalesced. The paging IDs and lastEntryDate are forwarded as
        /// given, including nulls.
        /// </summary>
        public async Task<ModelCombinedTripInfoCollection> GetCombinedTripInformationCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetCombinedTripInformationCollectionByAssetIdAsync(assetId, eventIds ?? new List<long>(), beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Driver counterpart of the combined query, with identical argument handling.
        /// </summary>
        public async Task<ModelCombinedTripInfoCollection> GetCombinedTripInformationCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.GetCombinedTripInformationCollectionByDriverIdAsync(driverId, eventIds ?? new List<long>(), beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Sends the classification for one trip and returns BooleanData.
        /// </summary>
        public async Task<bool> UpdateTripClassificationAsync(long tripId, ModelTripClassificationType classification)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.UpdateTripClassificationAsync(tripId, classification);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Sends the update model and returns BooleanData.
        /// </summary>
        public async Task<bool> UpdateTripParametersAsync(ModelTripUpdate model)
        {
            using (var tripClient = new TalsaTixFleetApiTripClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await tripClient.UpdateTripParametersAsync(model);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }
        #endregion

        #region Selections

        /// <summary>
        /// The selection lists in this region take no arguments beyond the session parameters used
        /// to build the client.
        /// </summary>
        public async Task<List<ModelCountry>> GetCountryCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetCountryCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed asset type list.
        /// </summary>
        public async Task<List<ModelAssetType>> GetAssetTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetAssetTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed fuel type list.
        /// </summary>
        public async Task<List<ModelFuelType>> GetFuelTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetFuelTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;

            }
        }

        /// <summary>
        /// Returns one processed model holding the icons and colors.
        /// </summary>
        public async Task<ModelAssetIconAndColor> GetAssetIconAndColorCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetAssetIconAndColorCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed measurement unit types.
        /// </summary>
        public async Task<List<ModelMeasurementUnitType>> GetMeasurementUnitTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetMeasurementUnitTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed consumption unit types.
        /// </summary>
        public async Task<List<ModelConsumptionUnitType>> GetConsumptionUnitTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetConsumptionUnitTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed display formats.
        /// </summary>
        public async Task<List<ModelCountryDisplayFormat>> GetCountryDisplayFormatCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetCountryDisplayFormatCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed language list.
        /// </summary>
        public async Task<List<ModelCountryLanguage>> GetCountryLanguageCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetCountryLanguageCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed time zone list.
        /// </summary>
        public async Task<List<ModelCountryTimeZone>> GetCountryTimeZoneCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetCountryTimeZoneCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed colour list from the selections client.
        /// </summary>
        public async Task<List<ModelLocationColour>> GetLocationColourCollectionAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationColourCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed shape types from the selections client.
        /// </summary>
        public async Task<List<ModelLocationShapeType>> GetLocationShapeTypeCollectionAsync()
        {
            using (var trackingClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await trackingClient.GetLocationShapeTypeCollectionAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed cost types.
        /// </summary>
        public async Task<List<ModelBasicSelectionItem>> GetCostTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetCostTypeCollectionAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed currency types.
        /// </summary>
        public async Task<List<ModelCurrencyTypeItem>> GetCurrencyTypeCollectionAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetCurrencyTypeCollectionAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns one processed model bundling the regional selections.
        /// </summary>
        public async Task<ModelRegionalSettings> GetAllRegionalSettingsSelectionsAsync()
        {
            using (var selectionClient = new TalsaTixFleetApiSelectionsClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await selectionClient.GetAllRegionalSettingsSelectionsAsync();
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Uses the utility client from within the selections region; all three unit enums are sent
        /// exactly as given.
        /// </summary>
        public async Task<string> GetUserConversionUnitAsync(CoreEnums.UnitType unitType, CoreEnums.ConsumptionType consumptionType, CoreEnums.MeasurementType measurementType)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.GetUserConversionUnitAsync(unitType, consumptionType, measurementType);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// The consumption and measurement types come from SessionParameters, which
        /// UpdateMobileApiParameters sets during login, so results follow the logged-in user's
        /// units. Only currentVolume and toLitreOrGallon come from the caller.
        /// </summary>
        public async Task<ModelUnitOfMeasure> ConvertVolumeAsync(ModelUnitOfMeasure currentVolume, string toLitreOrGallon)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.ConvertVolumeAsync(SessionParameters.ConsumptionType, SessionParameters.MeasurementType, currentVolume, toLitreOrGallon);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region Utility

        /// <summary>
        /// secretKey is forwarded unchanged, and the processed string Data is returned.
        /// </summary>
        public async Task<string> PingServerAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.PingServerAsync(secretKey);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Same secretKey handling as PingServerAsync, returning the processed string Data.
        /// </summary>
        public async Task<string> GetServerVersionAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.GetServerVersionAsync(secretKey);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Forwards secretKey and returns the processed server settings model.
        /// </summary>
        public async Task<ModelServerSettings> GetServerSettingsAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.GetServerSettingsAsync(secretKey);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Forwards secretKey and returns the processed app settings model.
        /// </summary>
        public async Task<ModelAppSettings> GetAppSettingsAsync(string secretKey)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.GetAppSettingsAsync(secretKey);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Sends the invalidate options and returns the string Data of the processed response.
        /// </summary>
        public async Task<string> InvalidateCacheAsync(ModelInvalidate invalidateOptions)
        {
            using (var utilitiesClient = new TalsaTixFleetApiUtilityClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await utilitiesClient.InvalidateCacheAsync(invalidateOptions);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }
        #endregion

        #region Logbook
        /// <summary>
        /// fromDate and toDate are forwarded with assetId as given, and the processed list is
        /// returned.
        /// </summary>
        public async Task<List<ModelCostEntry>> GetCostEntriesAsync(long assetId, DateTime fromDate, DateTime toDate)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.GetCostEntriesAsync(assetId, fromDate, toDate);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed cost entry for one ID.
        /// </summary>
        public async Task<ModelCostEntry> GetCostEntryAsync(long costEntryId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.GetCostEntryAsync(costEntryId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveCostEntryAsync(ModelCostEntry costEntry)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.SaveCostEntryAsync(costEntry);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// recurringCostId defaults to 0 when omitted; both IDs are sent and BooleanData is
        /// returned.
        /// </summary>
        public async Task<bool> DeleteCostEntryAsync(long costEntryId, long recurringCostId = 0)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.DeleteCostEntryAsync(costEntryId, recurringCostId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }

        /// <summary>
        /// Same date-range shape as GetCostEntriesAsync, returning fuel purchase entries.
        /// </summary>
        public async Task<List<ModelFuelPurchaseEntry>> GetFuelPurchaseEntryCollectionByDateRangeAsync(long assetId, DateTime fromDate, DateTime toDate)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.GetFuelPurchaseEntryCollectionByDateRangeAsync(assetId, fromDate, toDate);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed fuel entry for one ID.
        /// </summary>
        public async Task<ModelFuelPurchaseEntry> GetFuelPurchaseEntryByIdAsync(long fuelEntryId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.GetFuelPurchaseEntryByIdAsync(fuelEntryId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Looks up by assetId and returns the processed fuel entry.
        /// </summary>
        public async Task<ModelFuelPurchaseEntry> GetLastFuelPurchaseEntryAssetIdByIdAsync(long assetId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.GetLastFuelPurchaseEntryAssetIdByIdAsync(assetId);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveFuelPurchaseEntryAsync(ModelFuelPurchaseEntry fuelEntry)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.SaveFuelPurchaseEntryAsync(fuelEntry);
                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed delete response.
        /// </summary>
        public async Task<bool> DeleteFuelPurchaseEntryAsync(long fuelEntryId)
        {
            using (var logbookClient = new TalsaTixFleetApiLogbookClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await logbookClient.DeleteFuelPurchaseEntryAsync(fuelEntryId);
                return (ProcessHttpWebApiResponse(response)).BooleanData;
            }
        }
        #endregion

        #region Subscriptions

        /// <summary>
        /// The subscription queries take no org argument and rely on the client's session
        /// parameters.
        /// </summary>
        public async Task<ModelSubscriptionSummary> GetSubscriptionSummaryByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionSummaryByOrgIdAsync();

                return (ProcessHttpWebApiResponse(response)).Data;
            }
        }

        /// <summary>
        /// Returns the processed statement detail for one statement ID.
        /// </summary>
        public async Task<ModelSubscriptionStatementDetail> GetSubscriptionStatementDetailByIdAsync(long statementId)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionStatementDetailByIdAsync(statementId);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed subscription details.
        /// </summary>
        public async Task<List<ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionDetailCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed statement list.
        /// </summary>
        public async Task<List<ModelSubscriptionStatement>> GetSubscriptionStatementCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionStatementCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed response.
        /// </summary>
        public async Task<bool> HasSubscriptionsForAnyStateByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.HasSubscriptionsForAnyStateByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).BooleanData;
            }
        }

        /// <summary>
        /// Sends the requested state and returns BooleanData.
        /// </summary>
        public async Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState subscriptionState)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.HasAnySubscriptionByOrgIdAndStateAsync(subscriptionState);
                return ProcessHttpWebApiResponse(response).BooleanData;
            }
        }

        /// <summary>
        /// Returns the processed dictionary from entity ID to subscription state.
        /// </summary>
        public async Task<Dictionary<long, CoreEnums.SubscriptionState>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed entity status list.
        /// </summary>
        public async Task<List<ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionEntityStatusCollectionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Sends commissionDate as given and returns the processed ID list.
        /// </summary>
        public async Task<List<long>> GetCommissionedSubscriptionEntityCollectionByDateAsync(DateTime commissionDate)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetCommissionedSubscriptionEntityCollectionByDateAsync(commissionDate);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// subscriptionIds is forwarded without null coalescing, and the processed dictionary is
        /// returned.
        /// </summary>
        public async Task<Dictionary<long, List<ModelSubscriptionImei>>> GetSubscriptionImeiCollectionByIdListAsync(IEnumerable<long> subscriptionIds)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionImeiCollectionByIdListAsync(subscriptionIds);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Same ID handling as the IMEI query above, returning asset details per subscription.
        /// </summary>
        public async Task<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>> GetSubscriptionImeiAssetDetailCollectionByIdListAsync(IEnumerable<long> subscriptionIds)
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetSubscriptionImeiAssetDetailCollectionByIdListAsync(subscriptionIds);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed payment profile.
        /// </summary>
        public async Task<ModelSubscriptionPaymentProfile> GetPaymentProfileByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetPaymentProfileByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns BooleanData of the processed response.
        /// </summary>
        public async Task<bool> HasValidSubscriptionByOrgIdAsync()
        {
            using (var subscriptionClient = new TalsaTixFleetApiSubscriptionClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.HasValidSubscriptionByOrgIdAsync();
                return ProcessHttpWebApiResponse(response).BooleanData;
            }
        }

        #endregion

        #region Dashboard

        /// <summary>
        /// ?.ToList() copies a non-null site collection into a new List and passes null through
        /// unchanged.
        /// </summary>
        public async Task<ModelDashboardDrivingEventTypeCollection> GetDrivingEventCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetDrivingEventCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// eventTypeId is sent with the same entity, date and site-list handling as the summary
        /// query.
        /// </summary>
        public async Task<ModelDashboardDrivingEventTypeDetailCollection> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetDrivingEventDetailsCollectionByIdAsync(eventTypeId, entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Export variant of the driving-event query, with the same site-list conversion.
        /// </summary>
        public async Task<ModelDashboardDrivingEventExportCollection> GetDrivingEventExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetDrivingEventExportCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Same argument handling as the driving-event query, for trip distances.
        /// </summary>
        public async Task<ModelDashboardTripDistanceCollection> GetTripDistanceCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetTripDistanceCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// dayStart and dayEnd are forwarded as given alongside the converted site list.
        /// </summary>
        public async Task<ModelDashboardTripDistanceDetailCollection> GetTripDistanceDetailsCollectionByIdAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetTripDistanceDetailsCollectionByIdAsync(entityType, dateType, selectedSiteIdCollection?.ToList(), dayStart, dayEnd);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Same argument handling as the distance query, for trip durations.
        /// </summary>
        public async Task<ModelDashboardTripDurationCollection> GetTripDurationCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetTripDurationCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Duration counterpart of the distance detail query, with the same dayStart and dayEnd
        /// handling.
        /// </summary>
        public async Task<ModelDashboardTripDurationDetailCollection> GetTriDurationDetailsCollectionByIdAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetTriDurationDetailsCollectionByIdAsync(entityType, dateType, selectedSiteIdCollection?.ToList(), dayStart, dayEnd);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Export variant of the distance query, with the same site-list conversion.
        /// </summary>
        public async Task<ModelDashboardTripDistanceExportCollection> GetTripDistanceExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetTripDistanceExportCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Export variant of the duration query, with the same site-list conversion.
        /// </summary>
        public async Task<ModelDashboardTripDurationExportCollection> GetTripDurationExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection)
        {
            using (var subscriptionClient = new TalsaTixFleetApiDashboardClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await subscriptionClient.GetTripDurationExportCollectionAsync(entityType, dateType, selectedSiteIdCollection?.ToList());
                return ProcessHttpWebApiResponse(response).Data;
            }
        }
        #endregion

        #region Reminders

        /// <summary>
        /// Sends the category and returns the processed classifications.
        /// </summary>
        public async Task<List<ModelReminderClassification>> GetReminderClassificationCollectionByOrgIdAndCategoryAsync(CoreEnums.ReminderClassificationCategory category)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.GetReminderClassificationCollectionByOrgIdAndCategoryAsync(category);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// selectedSiteIds defaults to null and is forwarded as null, unlike the trip and event
        /// methods, which substitute an empty list.
        /// </summary>
        public async Task<List<ModelReminderDetail>> GetReminderCollectionByOrgIdAsync(List<long> selectedSiteIds = null)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.GetReminderCollectionByOrgIdAsync(selectedSiteIds);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the processed reminder detail for one ID.
        /// </summary>
        public async Task<ModelReminderDetail> GetReminderDetailsByIdAsync(long reminderId)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.GetReminderDetailsByIdAsync(reminderId);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveReminderAsync(ModelReminderDetail model)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.SaveReminderAsync(model);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed save response.
        /// </summary>
        public async Task<string> SaveReminderClassificationAsync(ModelReminderClassification model)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.SaveReminderClassificationAsync(model);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// reminderId and the recipient list are forwarded unchanged.
        /// </summary>
        public async Task<string> SaveReminderRecipientCollectionAsync(long reminderId, List<ModelReminderRecipient> modelCollection)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.SaveReminderRecipientCollectionAsync(reminderId, modelCollection);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }

        /// <summary>
        /// Returns the string Data of the processed delete response rather than the BooleanData
        /// that the other delete methods return.
        /// </summary>
        public async Task<string> DeleteReminderAsync(long reminderId)
        {
            using (var reminderClient = new TalsaTixFleetApiReminderClient(ServerInstanceCheckAndGet().PeregrineUrl, GetSessionParameters()))
            {
                var response = await reminderClient.DeleteReminderAsync(reminderId);
                return ProcessHttpWebApiResponse(response).Data;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Copies the server session into the shared SessionParameters that later requests read.
        /// Username order: the session's name is taken first, then replaced by a non-blank name
        /// from the caller. Example: session name "u-a" with userName "user1" gives "user1"; with
        /// userName null it gives "u-a".
        /// </summary>
        private void UpdateMobileApiParameters(ModelSystemUserSession session, string userName)
        {
            // A null session or Session leaves every parameter as it was, so a login that returns
            // no session keeps the previous token.
            if (session?.Session == null)
            {
                return;
            }
            SessionParameters.SystemUserType = session.SystemUserType;
            SessionParameters.UserName = session.Session.UserName;
            SessionParameters.SessionToken = session.Session.SessionToken;
            SessionParameters.AccountId = session.Session.AccountId;
            // ConsumptionType and MeasurementType are read from SystemUser and are later sent by
            // ConvertVolumeAsync.
            SessionParameters.ConsumptionType = session.SystemUser.ConsumptionType;
            SessionParameters.MeasurementType = session.SystemUser.MeasurementType;

            // Names that are only whitespace count as absent and do not override the session name.
            if (!string.IsNullOrWhiteSpace(userName))
            {
                SessionParameters.UserName = userName;
            }

            // Runs only when both the session name and the caller's name left UserName blank, and
            // assigns the session value again.
            if (string.IsNullOrWhiteSpace(SessionParameters.UserName))
            {
                SessionParameters.UserName = session.Session?.UserName;
            }
        }

        #endregion
    }
}

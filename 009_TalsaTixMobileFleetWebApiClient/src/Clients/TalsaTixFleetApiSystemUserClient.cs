/*
 * Wraps the system-user and permission endpoints of the fleet web API as async calls built on
 * TalsaTixMobileWebApiClientBase. Every method follows one pattern. It builds a request DTO and
 * passes it, with a route from FleetWebApiRoutes.SystemUserRoutes and the inherited Parameters, to
 * SubmitWebRequestAsync. It then wraps the reply with ToResponseModel. User and permission-type
 * replies are first turned from DTOs into models through SystemUserConverters, while string,
 * id-list and dictionary replies pass through unchanged. The class declares no fields of its own,
 * so the constructor arguments handed to the base are the only configuration.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Fleet.WebApi.Client.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.SystemUsers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    /// <summary>
    /// Internal, so outside code reaches it through ITalsaTixFleetApiSystemUserClient; the
    /// constructor only forwards instanceUrl and parameters to the base class.
    /// </summary>
    internal class TalsaTixFleetApiSystemUserClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiSystemUserClient
    {
        public TalsaTixFleetApiSystemUserClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) :
            base(instanceUrl, parameters)
        {

        }

        #region SystemUserController

        /// <SUMMARY>
        /// Method responsible to Get the System Users collection from server
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<List<ModelSystemUser>>> GetSystemUserCollectionByOrgIdAsync()
        {
            // No Id is assigned on this request, and the method takes no argument that could
            // supply one.
            DtoReqGenericGetCollectionById request = new DtoReqGenericGetCollectionById();

            // This is the only call here that passes two extra arguments, true and an empty
            // DtoSystemUser list, to SubmitWebRequestAsync; every other call passes just route,
            // request and Parameters.
            var response = await SubmitWebRequestAsync<List<DtoSystemUser>>(FleetWebApiRoutes.SystemUserRoutes.GetSystemUserCollectionByOrgIdRoute, request, Parameters, true, new List<DtoSystemUser>());

            // ToResponseModel is called on the raw response and given the converted list, so the
            // returned model carries ModelSystemUser items rather than DTOs.
            return response.ToResponseModel(SystemUserConverters.ToModelCollection(response.ResponseData));
        }

        /// <SUMMARY>
        /// Method responsible to Get the System User from server
        /// Request must specify by: UserId
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<ModelSystemUser>> GetSystemUserByIdAsync(long userId)
        {
            // userId goes straight into the generic get-by-id request with no check for zero or
            // negative values before sending.
            DtoReqGenericGetById request = new DtoReqGenericGetById { Id = userId };

            var response = await SubmitWebRequestAsync<DtoSystemUser>(FleetWebApiRoutes.SystemUserRoutes.GetSystemUserByIdRoute, request, Parameters);

            // The single reply DTO goes through SystemUserConverters.ToModel, the same converter
            // SaveSystemUserAsync applies to its reply.
            return response.ToResponseModel(SystemUserConverters.ToModel(response.ResponseData));
        }

        /// <SUMMARY>
        /// Method responsible to Save the System User to server
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<ModelSystemUser>> SaveSystemUserAsync(ModelSystemUser model)
        {
            // Id is taken from model.Id and the body from SystemUserConverters.ToDto(model); model
            // is dereferenced directly, so a null model throws NullReferenceException before any
            // request is sent.
            DtoReqGenericSave<DtoSystemUser> request = new DtoReqGenericSave<DtoSystemUser> { Id = model.Id, Dto = SystemUserConverters.ToDto(model) };

            var response = await SubmitWebRequestAsync<DtoSystemUser>(FleetWebApiRoutes.SystemUserRoutes.SaveSystemUserRoute, request, Parameters);

            // The reply DTO is what gets converted and returned, not the model that was passed in.
            return response.ToResponseModel(SystemUserConverters.ToModel(response.ResponseData));
        }

        /// <SUMMARY>
        /// Method responsible to Get the System User picture from server
        /// Request must specify by: UserId
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserPicture>> GetSystemUserPictureByIdAsync(long userId)
        {
            DtoReqGenericGetById request = new DtoReqGenericGetById { Id = userId };

            // The picture comes back as a DtoGenericImage and is turned into a
            // ModelSystemUserPicture by ToUserPictureModel.
            var response = await SubmitWebRequestAsync<DtoGenericImage>(FleetWebApiRoutes.SystemUserRoutes.GetSystemUserPictureByIdRoute, request, Parameters);

            return response.ToResponseModel(SystemUserConverters.ToUserPictureModel(response.ResponseData));
        }

        /// <SUMMARY>
        /// Method responsible to Save the System User picture to server
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<string>> SaveSystemUserPictureAsync(ModelSystemUserPicture model)
        {
            // Unlike SaveSystemUserAsync, which uses model.Id, the request Id here comes from
            // model.UserId through the ToLong extension; the body uses the picture overload of
            // ToDto.
            DtoReqGenericSave<DtoGenericImage> request = new DtoReqGenericSave<DtoGenericImage> { Id = model.UserId.ToLong(), Dto = SystemUserConverters.ToDto(model) };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SystemUserRoutes.SaveSystemUserPictureRoute, request, Parameters);

            // The string payload is returned unchanged, as in every other string-typed call in
            // this class.
            return response.ToResponseModel(response.ResponseData);
        }

        /// <SUMMARY>
        /// Method responsible to Delete the System User from server
        /// Request must specify by: UserId
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<string>> DeleteSystemUserAsync(long userId)
        {
            // Uses the dedicated delete-by-id request type rather than the get-by-id one.
            DtoReqGenericDeleteById request = new DtoReqGenericDeleteById { Id = userId };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SystemUserRoutes.DeleteSystemUserRoute, request, Parameters);

            return response.ToResponseModel(response.ResponseData);
        }

        /// <SUMMARY>
        /// Method responsible to Get the System Users status from server
        /// Request must specify by: UserId
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<string>> GetSystemUserStatusByIdAsync(long userId)
        {
            DtoReqGenericGetById request = new DtoReqGenericGetById { Id = userId };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SystemUserRoutes.GetSystemUserStatusByIdRoute, request, Parameters);

            return response.ToResponseModel(response.ResponseData);
        }

        /// <SUMMARY>
        /// Method responsible to Update the Current System User username
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<string>> UpdateSystemUsernameByIdAsync(string userPassword, long currentUserId, string currentUsername, string newUsername)
        {
            // The password, the current id, the current username and the new username all travel
            // in one request; the values are sent as given, with no empty or equality check here.
            DtoReqChangeSystemUsername request = new DtoReqChangeSystemUsername()
            { UserPassword = userPassword, CurrentUserId = currentUserId, CurrentUserName = currentUsername, NewUserName = newUsername };

            var response = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SystemUserRoutes.UpdateSystemUsernameByIdRoute, request, Parameters);

            return response.ToResponseModel(response.ResponseData);
        }
        #endregion

        #region SystemUserPermissionTypeController

        /// <SUMMARY>
        /// Method responsible to Get the System Users Permission Type from server
        /// </SUMMARY>

        public async Task<ITalsaTixHttpResponseModel<List<ModelSystemUserPermissionType>>> GetSystemUserPermissionTypeCollectionAsync()
        {
            // No fields are set on this request; the reply list reuses the ToModelCollection
            // converter name, here with permission-type DTOs.
            DtoReqGeneralGetCollection request = new DtoReqGeneralGetCollection();

            var response = await SubmitWebRequestAsync<List<DtoSystemUserPermissionType>>(FleetWebApiRoutes.SystemUserRoutes.GetSystemUserPermissionTypeCollectionRoute, request, Parameters);

            return response.ToResponseModel(SystemUserConverters.ToModelCollection(response.ResponseData));
        }

        /// <SUMMARY>
        /// Method responsible to Get the authorized ids by group from server
        /// </SUMMARY> 
        public async Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> AuthorizeByGroupIdsAsync(DtoReqAuthorizeByIds request)
        {
            // The caller builds the DtoReqAuthorizeByIds itself, and the int-keyed dictionary of
            // long id lists is returned without conversion.
            var httpResponse = await SubmitWebRequestAsync<Dictionary<int, List<long>>>(FleetWebApiRoutes.SystemUserRoutes.GetAuthorizationByGroupIdCollectionRoute, request, Parameters);

            var response = httpResponse.ToResponseModel(httpResponse.ResponseData);

            return response;
        }

        /// <SUMMARY>
        /// Method responsible to Check the System User Permission on server
        /// </SUMMARY>
        public async Task<ITalsaTixHttpResponseModel<string>> HasAuthorizedPermissionTypeAsync(Core.WebApi.Shared.Enums.CoreEnums.SystemUserType systemUserType, int permissionType)
        {
            // permissionType arrives as a plain int and is stored as PermissionId;
            // GetAuthorizedSiteCollectionByPermissionTypeAsync builds the same request and differs
            // only in route and reply type.
            DtoReqAuthorize request = new DtoReqAuthorize { SystemUserType = systemUserType, PermissionId = permissionType };

            var httpResponse = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SystemUserRoutes.HasAuthorizedPermissionTypeRoute, request, Parameters);

            var response = httpResponse.ToResponseModel(httpResponse.ResponseData);

            return response;
        }

        /// <SUMMARY>
        /// Method responsible to Get the authorized Sites by Permission from server
        /// </SUMMARY>
        public async Task<ITalsaTixHttpResponseModel<List<long>>> GetAuthorizedSiteCollectionByPermissionTypeAsync(Core.WebApi.Shared.Enums.CoreEnums.SystemUserType systemUserType, int permissionType)
        {
            DtoReqAuthorize request = new DtoReqAuthorize { SystemUserType = systemUserType, PermissionId = permissionType };

            // The authorized site ids come back as a raw list of long and are wrapped without
            // conversion.
            var httpResponse = await SubmitWebRequestAsync<List<long>>(FleetWebApiRoutes.SystemUserRoutes.GetAuthorizedSiteCollectionByPermissionTypeRoute, request, Parameters);

            var response = httpResponse.ToResponseModel(httpResponse.ResponseData);

            return response;
        }

        #endregion
    }
}

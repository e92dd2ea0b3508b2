/*
 * Wraps the fleet API's session endpoints: login, token refresh, logout, forgot-password email and
 * reloading the org session. Each method fills a request DTO and submits it through the base
 * class's SubmitWebRequestAsync, together with the shared Parameters, to a route from
 * FleetWebApiRoutes.SessionRoutes. It then wraps the response with ToResponseModel. Session DTOs
 * are converted to client models first, while string results pass through unchanged.
 */
using System;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Session;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiSessionClient: TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiSessionClient
    {
        #region Constructors

        public TalsaTixFleetApiSessionClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
        }

        #endregion Constructors

        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginAsync(string username, string password, bool rememberMe, long orgId, string environmentName, CoreEnums.TalsaTixPlatformType platform)
        {
            DtoReqSessionLogin req = new DtoReqSessionLogin
            {
                UserName = username,
                Password = password,
                RememberMe = rememberMe,
                OrgId = orgId,
                EnvironmentName = environmentName,
                PlatformType = platform
            };

            var result =  await SubmitWebRequestAsync<DtoSystemUserSession>(FleetWebApiRoutes.SessionRoutes.SessionLoginRoute, req, Parameters);

            // ToModel runs on the response data with no status check beforehand, so the conversion
            // happens whatever the call returned.
            ModelSystemUserSession model = result.ResponseData.ToModel();

            return result.ToResponseModel(model);
        }

        public async Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginRefreshAsync(string sessionToken)
        {
            // The token comes from the caller rather than from Parameters, so a refresh can use a
            // token other than the stored one.
            DtoReqGenericGetBySession req = new DtoReqGenericGetBySession { SessionToken = sessionToken };

            var result = await SubmitWebRequestAsync<DtoSystemUserSession>(FleetWebApiRoutes.SessionRoutes.SessionRefreshRoute, req, Parameters);

            ModelSystemUserSession model = result.ResponseData.ToModel();

            return result.ToResponseModel(model);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> LogoutAsync()
        {
            // Logout takes its token from the shared Parameters, so it depends on a session token
            // having been stored there earlier.
            DtoReqGenericGetBySession req = new DtoReqGenericGetBySession { SessionToken = Parameters.SessionToken };

            var result = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SessionRoutes.SessionLogoutRoute, req, Parameters);

            return result.ToResponseModel(result.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SendForgotPasswordEmailAsync(string emailAddress)
        {
            // The email address travels in the ExtraString field of a generic by-id request; no id
            // is set.
            DtoReqGenericGetById req = new DtoReqGenericGetById {ExtraString = emailAddress};

            var result = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.SessionRoutes.SendForgotPasswordEmailRoute, req, Parameters);

            return result.ToResponseModel(result.ResponseData);
        }

        public async Task<ITalsaTixHttpResponseModel<Core.WebApi.Shared.Models.ModelSystemUserOrgSession>> ReloadOrgSessionOnChangeAsync()
        {
            // The request DTO is left empty, with no session token of its own; only Parameters is
            // passed alongside it.
            DtoReqGenericGetBySession req = new DtoReqGenericGetBySession();

            var result = await SubmitWebRequestAsync<DtoSystemUserOrgSession>(
                FleetWebApiRoutes.SessionRoutes.ReloadOrgSessionOnChangeRoute, req, Parameters);

            // The org-session DTO is converted to ModelSystemUserOrgSession before it is wrapped
            // in the response.
            var model = result.ResponseData.ToModel();

            return result.ToResponseModel(model);
        }
    }
}

/*
 * Sends a device token to the fleet web API, either to register it or to deregister it. Both
 * methods convert the token model to a DTO, wrap it in a generic post request and submit it
 * through the base client to a route from FleetWebApiRoutes. Each hands back the server's string
 * reply inside a response model, without converting it.
 */
using System;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Device;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiDeviceClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiDeviceClient
    {
        /// <summary>
        /// Forwards the instance URL and parameters to the base client, whose Parameters property
        /// is then passed with every request below.
        /// </summary>
        public TalsaTixFleetApiDeviceClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters) { }

        public async Task<ITalsaTixHttpResponseModel<string>> RegisterDeviceTokenAsync(ModelDeviceToken model)
        {
            var p = new DtoReqGenericObjectPost<DtoDeviceToken>()
            {
                Dto = Converters.DeviceConverters.ToDto(model)
            };

            var resp = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.DeviceRoutes.RegisterDeviceTokenRoute, p, Parameters);
            return resp.ToResponseModel(resp.ResponseData);
        }

        /// <summary>
        /// Builds exactly the same payload as RegisterDeviceTokenAsync; only the route differs, so
        /// the route alone tells the server which action to take.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<string>> DeRegisterDeviceTokenAsync(ModelDeviceToken deviceToken)
        {
            var p = new DtoReqGenericObjectPost<DtoDeviceToken>()
            {
               Dto = Converters.DeviceConverters.ToDto(deviceToken)
            };

            var resp = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.DeviceRoutes.DeRegisterDeviceTokenRoute, p, Parameters);
            return resp.ToResponseModel(resp.ResponseData);
        }
    }
}

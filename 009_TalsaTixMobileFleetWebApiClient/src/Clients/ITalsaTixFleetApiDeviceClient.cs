/*
 * Declares registration and deregistration of a device token; both calls take the same
 * ModelDeviceToken and return a string payload.
 */
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiDeviceClient : ITalsaTixMobileHttpClient
    {
        Task<ITalsaTixHttpResponseModel<string>> RegisterDeviceTokenAsync(ModelDeviceToken deviceToken);

        Task<ITalsaTixHttpResponseModel<string>> DeRegisterDeviceTokenAsync(ModelDeviceToken deviceToken);
    }
}

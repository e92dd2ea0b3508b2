/*
 * Internal contract for fetching the server environment list over the mobile HTTP client;
 * TalsaTixCoreApiExternalServicesClient implements it, and MobileWebApiClientBase creates one per
 * lookup.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Clients
{
    interface ITalsaTixFleetApiExternalServicesClient : ITalsaTixMobileHttpClient
    {
        Task<ITalsaTixHttpResponseModel<List<ModelServerEnvironment>>> GetServerEnvironmentCollectionAsync();
    }
}

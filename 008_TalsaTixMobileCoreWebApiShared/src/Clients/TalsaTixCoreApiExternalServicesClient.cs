/*
 * Fetches the server environment list: it sends an empty general get-collection request to the
 * external environment route with the parameters given at construction, then turns the returned
 * DTO list into models. MobileWebApiClientBase creates one per lookup, with the default url and a
 * copied parameter set, and disposes it afterwards.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Clients
{
    public class TalsaTixCoreApiExternalServicesClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiExternalServicesClient
    {
        public TalsaTixCoreApiExternalServicesClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
            
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelServerEnvironment>>> GetServerEnvironmentCollectionAsync()
        {
            var d = new DtoReqGeneralGetCollection();
            var response = await SubmitWebRequestAsync<List<DtoServerEnvironment>>(FleetWebApiRoutes.ExternalRoutes.GetServerEnvironmentCollectionRoute, d, Parameters);
            // ToResponseModel pairs the response with the list that ToModelCollection builds from
            // the DTOs.
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }
    }
}

/*
 * Fetches driver data for an organisation, and reads or saves a driver's image, through the fleet
 * web API. Each method builds a request DTO and submits it to a driver route with the base
 * client's SubmitWebRequestAsync and the shared Parameters. The returned DTO data is turned into
 * client models by the converter extensions and wrapped in a response model. The two collection
 * calls pass two extra arguments, true and an empty list of the expected DTO type, which the image
 * calls leave out.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Drivers;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;
using TalsaTix.Mobile.Fleet.WebApi.Client.Converters;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiDriverClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiDriverClient
    {
        public TalsaTixFleetApiDriverClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) 
            : base(instanceUrl, parameters) { }

        public async Task<ITalsaTixHttpResponseModel<List<ModelDriver>>> GetDriverCollectionByOrgIdAsync(long orgId)
        {
            // The organisation id fills both Id and OrgId, so for orgId 42 the request carries Id
            // 42 and OrgId 42.
            var p = new DtoReqGenericGetCollectionById()
            {
                Id = orgId,
                OrgId = orgId
            };

            var resp = await SubmitWebRequestAsync<List<DtoDriver>>(FleetWebApiRoutes.DriverRoutes.GetDriverCollectionByOrgIdRoute,
               p, Parameters, true, new List<DtoDriver>());

            return resp.ToResponseModel(resp.ResponseData.ToModelCollection());
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelSiteDriverCollection>>> GetSiteDriverCollectionByOrgIdAsync(long orgId)
        {
            var p = new DtoReqGenericGetCollectionById()
            {
                Id = orgId,
                OrgId = orgId
            };

            // Sends the same request shape as the driver list but to its own route, and reads the
            // reply as a list of DtoSiteDriverCollection before converting it to models.
            var resp = await SubmitWebRequestAsync<List<DtoSiteDriverCollection>>(FleetWebApiRoutes.DriverRoutes.GetSiteDriverCollectionByOrgIdRoute,
                p, Parameters, true, new List<DtoSiteDriverCollection>());

            return resp.ToResponseModel(resp.ResponseData.ToModelCollection());
        }

        public async Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetDriverImageByIdAsync(long driverId)
        {
            // Only Id is set here; unlike the collection requests above, the image request carries
            // no OrgId.
            var p = new DtoReqGenericGetImageById()
            {
                Id = driverId
            };

            var resp = await SubmitWebRequestAsync<DtoGenericImage>(FleetWebApiRoutes.DriverRoutes.GetDriverImageByIdRoute,
                p, Parameters);

            return resp.ToResponseModel(resp.ResponseData.ToModel());
        }

        public async Task<ITalsaTixHttpResponseModel<string>> SaveDriverImageAsync(ModelGenericImage image)
        {
            // The request carries the image id as its own field, next to the converted DTO.
            var p = new DtoReqGenericSave<DtoGenericImage>()
            {
                Id = image.Id,
                Dto = image.ToDto()
            };

            // The server's reply to a save is a plain string, returned without conversion.
            var resp = await SubmitWebRequestAsync<string>(FleetWebApiRoutes.DriverRoutes.SaveDriverImageRoute,
                p, Parameters);

            return resp.ToResponseModel(resp.ResponseData);
        }
    }
}

/*
 * Fetches vehicle and driver positions from the fleet API as client models. Both methods fill a
 * position request DTO and submit it with the inherited SubmitWebRequestAsync, the shared
 * Parameters, a true flag and an empty DTO list. That list fixes the response type by inference.
 * The DTO list that comes back is mapped with the ToModelCollection extension and wrapped by
 * ToResponseModel.
 */
#region using
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Position;
using TalsaTix.Mobile.Core.WebApi.Shared.Routes;

#endregion

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal class TalsaTixFleetApiPositionClient: TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiPositionClient
    {
        #region Constructors

        public TalsaTixFleetApiPositionClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters) : base(instanceUrl, parameters)
        {
            
        }

        #endregion

        #region Public methods for ITalsaTixFleetApiPositionClient interface

        public async Task<ITalsaTixHttpResponseModel<List<ModelPositionExtended>>> GetLatestPositionCollectionByAssetAndDriverIdsAsync(
            IEnumerable<long> assetIds, 
            IEnumerable<long> driverIds, 
            bool fetchFromCache)
        {
            // Null id sequences are replaced with empty lists, so the request never carries null
            // collections. ToList copies each sequence into a new list. For example, assets {5, 9}
            // with drivers null send AssetIds [5, 9] and DriverIds [].
            var dtoReq = new DtoReqPositionGetLatestPositions()
            {
                AssetIds = (assetIds ?? new List<long>()).ToList(),
                DriverIds = (driverIds ?? new List<long>()).ToList(),
                FetchFromCache = fetchFromCache
            };

            // The empty DtoPositionExtended list sets the response's DTO type through inference,
            // so the result is extended positions rather than plain ones.
            var response = await SubmitWebRequestAsync(FleetWebApiRoutes.PositionRoutes.GetLatestPositionCollectionByAssetAndDriverIdsRoute, dtoReq, Parameters, true, new List<DtoPositionExtended>());
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        public async Task<ITalsaTixHttpResponseModel<List<ModelPosition>>> GetPositionCollectionByTripIdAsync(long tripId, int viewMode, long? subTripId)
        {
            // The three arguments are copied straight into the request. subTripId stays null when
            // it is not given, and viewMode is passed on without a range check.
            var dtoReq = new DtoReqPositionGetPositionsForTrip()
            {
                TripId = tripId,
                ViewMode = viewMode,
                SubTripId = subTripId
            };

            var response = await SubmitWebRequestAsync(FleetWebApiRoutes.PositionRoutes.GetPositionCollectionByTripIdRoute, dtoReq, Parameters, true, new List<DtoPosition>());
            return response.ToResponseModel(response.ResponseData.ToModelCollection());
        }

        #endregion
    }
}

/*
 * Sends a position request for one id to one of two fleet routes and returns the track as a
 * ModelTrack inside a response model. Both methods build the same request from the caller's last
 * known trip, position and in-trip flag, and submit it through the inherited SubmitWebRequestAsync
 * with the inherited Parameters. They differ only in the route they use.
 */
namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    using System.Threading.Tasks;
    using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
    using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;
    using TalsaTix.Mobile.Core.WebApi.Shared.Http;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
    using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip;
    using TalsaTix.Mobile.Core.WebApi.Shared.Routes;

    /// <summary>
    /// Fetches trip positions for a single asset or driver through the shared web API base client.
    /// </summary>
    internal class TalsaTixFleetApiAvlClient : TalsaTixMobileWebApiClientBase, ITalsaTixFleetApiAvlClient
    {
        /// <summary>
        /// Passes the instance URL and parameters straight to the base client; this class adds no
        /// state of its own.
        /// </summary>
        public TalsaTixFleetApiAvlClient(string instanceUrl, ITalsaTixMobileWebApiParameters parameters)
            : base(instanceUrl, parameters)
        {
            }

        public async Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip)
        {
            // The caller's last trip id, last position id and in-trip flag are sent next to the id
            // as TripId, PositionId and IsAssetInTrip.
            var dtoRequestModel = new DtoReqEntityAvlPositions { Id = assetId, TripId = lastTripId, PositionId = lastPositionId, IsAssetInTrip = lastIsAssetInTrip };
            ITalsaTixHttpMobileResponse<DtoTrack> response = await this.SubmitWebRequestAsync<DtoTrack>(FleetWebApiRoutes.AvlRoutes.GetAvlCollectionByAssetIdRoute, dtoRequestModel, this.Parameters, true, new DtoTrack());
            // ResponseData is converted with ToModel before the converter call, so the conversion
            // runs whatever the response status. The converter then receives both the raw response
            // and the converted track.
            return HttpResponseConverters.ToResponseModel<DtoTrack, ModelTrack>(response, response.ResponseData.ToModel());
        }

        /// <summary>
        /// The same request as the asset call, sent to the driver route, so the id is read as a
        /// driver id.
        /// </summary>
        public async Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByDriverIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip)
        {
            var dtoRequestModel = new DtoReqEntityAvlPositions { Id = assetId, TripId = lastTripId, PositionId = lastPositionId, IsAssetInTrip = lastIsAssetInTrip };
            ITalsaTixHttpMobileResponse<DtoTrack> response = await this.SubmitWebRequestAsync<DtoTrack>(FleetWebApiRoutes.AvlRoutes.GetAvlCollectionByDriverIdRoute, dtoRequestModel, this.Parameters, true, new DtoTrack());
            return HttpResponseConverters.ToResponseModel<DtoTrack, ModelTrack>(response, response.ResponseData.ToModel());
        }
    }
}

/*
 * Declares two position queries: the latest positions for sets of assets and drivers, and the
 * positions of one trip.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiPositionClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// Asset and driver ids are passed as separate sequences together with a fetchFromCache
        /// flag, which the caller must set on every call.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelPositionExtended>>> GetLatestPositionCollectionByAssetAndDriverIdsAsync(
            IEnumerable<long> assetIds, IEnumerable<long> driverIds, bool fetchFromCache
        );

        /// <summary>
        /// These arguments match the trip arguments of the event item query: tripId, an int
        /// viewMode and a nullable subTripId.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelPosition>>> GetPositionCollectionByTripIdAsync(
            long tripId, int viewMode, long? subTripId
        );
    }
}

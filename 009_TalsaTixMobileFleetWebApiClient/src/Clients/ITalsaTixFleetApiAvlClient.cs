/*
 * Declares the two track queries; each returns a ModelTrack wrapped in an
 * ITalsaTixHttpResponseModel.
 */
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Clients
{
    internal interface ITalsaTixFleetApiAvlClient : ITalsaTixMobileHttpClient
    {
        /// <summary>
        /// The interface keeps no state, so the three last-prefixed values must be supplied by the
        /// caller on every call.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByAssetIdAsync(
            long assetId,
            long lastTripId,
            long lastPositionId,
            bool lastIsAssetInTrip
        );

        Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByDriverIdAsync(
            long assetId,
            long lastTripId,
            long lastPositionId,
            bool lastIsAssetInTrip
        );
    }
}

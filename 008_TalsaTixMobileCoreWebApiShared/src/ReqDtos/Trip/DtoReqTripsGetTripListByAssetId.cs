/*
 * Exposes the shared AssetOrDriverId field of the base request under an asset-specific name.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip
{
    public sealed class DtoReqTripsGetTripListByAssetId : DtoReqTripsGetTripListByTypeBase
    {
        /// <summary>
        ///     Asset Id
        /// </summary>
        public long AssetId
        {
            // Reads and writes the same base field, so the parameter text logs this value as
            // AssetOrDriverId.
            get { return AssetOrDriverId; }
            set { AssetOrDriverId = value; }
        }
    }
}

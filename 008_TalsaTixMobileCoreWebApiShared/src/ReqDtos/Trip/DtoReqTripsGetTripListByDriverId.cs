/*
 * Exposes the shared AssetOrDriverId field of the base request under a driver-specific name.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Trip
{
    public sealed class DtoReqTripsGetTripListByDriverId : DtoReqTripsGetTripListByTypeBase
    {
        /// <summary>
        ///     Driver Id
        /// </summary>
        public long DriverId
        {
            // Reads and writes the same base field, so the parameter text logs this value as
            // AssetOrDriverId.
            get { return AssetOrDriverId; }
            set { AssetOrDriverId = value; }
        }
    }
}

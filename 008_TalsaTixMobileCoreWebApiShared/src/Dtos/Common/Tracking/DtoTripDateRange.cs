/*
 * Identifies a trip by its long TripId, AssetId and DriverId, with zoned start and end times that
 * stay null until set.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoTripDateRange : DtoBase
    {
        public DtoTripDateRange()
        {
        }
        public long TripId { get; set; }
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        public DtoZonedDateTime TripStart { get; set; }
        public DtoZonedDateTime TripEnd { get; set; }
    }
}

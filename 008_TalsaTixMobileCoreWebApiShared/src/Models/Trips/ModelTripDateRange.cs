/*
 * Bounds one trip in time with a plain DateTime start and end, plus trip, asset and driver ids. It
 * derives from DtoBase, not ModelBase.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelTripDateRange : DtoBase
    {
        public ModelTripDateRange()
        {
        }

        public long TripId { get; set; }
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        public DateTime TripStart { get; set; }
        public DateTime TripEnd { get; set; }
    }
}

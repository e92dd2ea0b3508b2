/*
 * One trip for an asset and driver. It holds start and end times and positions, duration,
 * distance, top speed, odometer, fuel use and consumption, event and sub-trip counts, a
 * classification and notes.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelTrip : ModelBase
    {
        public ModelTrip()
        {
        }

        public long TripId { get; set; }
        /// <summary>
        /// AssetId and DriverId are strings here, while ModelTrackPosition uses long for the same
        /// ids.
        /// </summary>
        public string AssetId { get; set; }
        public string DriverId { get; set; }
        public string Duration { get; set; }
        public ModelZonedDateTime StartTime { get; set; }
        public ModelZonedDateTime EndTime { get; set; }
        public ModelDistance Distance { get; set; }
        public ModelSpeed MaxSpeed { get; set; }
        /// <summary>
        /// Typed ModelDistance, not ModelOdometer, matching ModelSubTrip.Odometer.
        /// </summary>
        public ModelDistance Odometer { get; set; }
        public int NumberOfEvents { get; set; }
        /// <summary>
        /// A count only, because this class holds no list of ModelSubTrip items.
        /// </summary>
        public int NumberOfSubTrips { get; set; }
        public ModelPosition StartPosition { get; set; }
        public ModelPosition EndPosition { get; set; }
        public ModelVolume FuelUsage { get; set; }
        public ModelConsumption FuelConsumption { get; set; }
        public ModelTripClassificationType Classification { get; set; }
        public string Notes { get; set; }
    }
}

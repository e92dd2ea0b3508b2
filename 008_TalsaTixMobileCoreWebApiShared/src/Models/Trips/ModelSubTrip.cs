/*
 * One segment of a trip, linked to it by TripId. It holds depart and halt times, duration,
 * distance, top speed, odometer, event count, start and end positions, and fuel use and
 * consumption.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelSubTrip : ModelBase
    {
        public ModelSubTrip()
        {
        }

        public long TripId { get; set; }
        public long SubTripId { get; set; }
        /// <summary>
        /// Text rather than a TimeSpan, and nothing here derives it from Depart and Halt.
        /// </summary>
        public string Duration { get; set; }
        public ModelZonedDateTime Depart { get; set; }
        public ModelZonedDateTime Halt { get; set; }
        public ModelDistance Distance { get; set; }
        public ModelSpeed MaxSpeed { get; set; }
        /// <summary>
        /// Typed ModelDistance rather than ModelOdometer, the same as ModelTrip.Odometer.
        /// </summary>
        public ModelDistance Odometer { get; set; }
        public int NumberOfEvents { get; set; }
        public ModelPosition StartPosition { get; set; }
        public ModelPosition EndPosition { get; set; }
        public ModelVolume FuelUsage { get; set; }
        public ModelConsumption FuelConsumption { get; set; }
    }
}

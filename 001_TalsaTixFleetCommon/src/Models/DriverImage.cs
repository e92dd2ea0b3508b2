/*
 * Carries a driver or asset with one trip's details for display: start and end times, distance,
 * duration, maximum speed, odometer, fuel use and start and end places. Most measures are kept as
 * three strings, a raw value, a unit and a display form, which the class stores independently and
 * never derives from each other.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class DriverImage
    {
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        public bool IsDriver { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }

        public string AssociatedName { get; set; }
        public string AssociatedDescription { get; set; }

        public string DriverImageUrl { get; set; }

        /// <summary>
        /// Each end of the trip keeps an ISO date-time string, a time zone short code, a formatted
        /// time and its label, all set separately.
        /// </summary>
        public string StartTimeIsoDTStr { get; set; }
        public string StartTimeTZShortCode { get; set; }
        public string TripStartTime { get; set; }
        public string TripStartTimeLabel { get; set; }
        public string EndTimeIsoDTStr { get; set; }
        public string EndTimeTZShortCode { get; set; }
        public string TripEndTime { get; set; }
        public string TripEndTimeLabel { get; set; }

        public string Distance { get; set; }
        public string DistanceUnit { get; set; }
        public string DisplayDistance { get; set; }

        public string Duration { get; set; }

        public string MaxSpeed { get; set; }
        public string MaxSpeedUnit { get; set; }
        public string DisplayMaxSpeed { get; set; }

        public string Odometer { get; set; }
        public string OdometerUnit { get; set; }
        public string DisplayOdometer { get; set; }

        public string FuelConsumption { get; set; }
        public string FuelConsumptionUnit { get; set; }
        public string DisplayFuelConsumption { get; set; }
        /// <summary>
        /// These two flags are plain settable values; nothing here sets them from FuelConsumption.
        /// </summary>
        public bool HideFuelConsumption { get; set; }
        public bool ExceedsTargetedFuel { get; set; }

        public string StartLocation { get; set; }
        public string StartReverseGeo { get; set; }
        public string StartAddress { get; set; }

        public string EndLocation { get; set; }
        public string EndReverseGeo { get; set; }
        public string EndAddress { get; set; }

        /// <summary>
        /// A short-typed id held beside the long DriverId; nothing here keeps the two in step.
        /// </summary>
        public short ShortDriverId { get; set; }
    }

}

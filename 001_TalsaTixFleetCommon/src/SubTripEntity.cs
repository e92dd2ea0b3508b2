/*
 * Describes a subtrip within a trip: its name, duration, depart and halt times, distance, speed,
 * odometer and fuel figures with units, an event count, and optional start and end positions. Each
 * time is held as a local ISO string, a time zone short code and a UTC ISO string, and each figure
 * is a string with its own unit field.
 */
namespace TalsaTix.Fleet.Common
{
    public class SubTripEntity
    {
        public long TripId { get; set; }
        /// <summary>
        /// An int, while TripId is a long; TripInfoEntity stores both ids as int.
        /// </summary>
        public int SubTripId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Duration { get; set; }

        public string DepartIsoDTStr { get; set; }
        public string DepartTZShortCode { get; set; }
        public string DepartUtcIsoDTStr { get; set; }

        public string HaltIsoDTStr { get; set; }
        public string HaltTZShortCode { get; set; }
        public string HaltUtcIsoDTStr { get; set; }

        #region Subtrip Details
        public string Distance { get; set; }
        public string DistanceUnit { get; set; }
        public string MaxSpeed { get; set; }
        public string MaxSpeedUnit { get; set; }
        public string Odometer { get; set; }
        public string OdometerUnit { get; set; }
        public string FuelConsumption { get; set; }
        public string FuelConsumptionUnit { get; set; }
        public int NumberOfEvents { get; set; }
        #endregion
        #region Subtrip Start Location
        /// <summary>
        /// The start coordinates below are non-nullable doubles that default to zero, so this flag
        /// is what shows whether a real start position is present.
        /// </summary>
        public bool HasStartPosition { get; set; }
        public string StartTimeStampIsoDTStr { get; set; }
        public string StartTimeStampTZShortCode { get; set; }
        public string StartTimeStampUtcIsoDTStr { get; set; }
        public double StartLatitude { get; set; }
        public double StartLongitude { get; set; }
        public double StartAltitude { get; set; }
        public string StartLocation { get; set; }
        public string StartReverseGeo { get; set; }
        #endregion
        #region Subtrip End Location
        /// <summary>
        /// The same rule as HasStartPosition applies to the end coordinates below.
        /// </summary>
        public bool HasEndPosition { get; set; }
        public string EndTimeStampIsoDTStr { get; set; }
        public string EndTimeStampTZShortCode { get; set; }
        public string EndTimeStampUtcIsoDTStr { get; set; }
        public double EndLatitude { get; set; }
        public double EndLongitude { get; set; }
        public double EndAltitude { get; set; }
        public string EndLocation { get; set; }
        public string EndReverseGeo { get; set; }
        #endregion
    }
}

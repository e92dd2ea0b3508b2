/*
 * Extends a position with asset and driver ids, speed, heading, movement and ignition status held
 * as strings, the time the data was fetched, and read-only display text.
 */
using System;

namespace TalsaTix.Fleet.Common
{
    public class ExtendedPositionEntity : PositionEntity
    {
        public string AssetId { get; set; }
        public string DriverId { get; set; }

        public string Speed { get; set; }
        public string SpeedUnit { get; set; }
        public string HeadingDegrees { get; set; }
        public string HeadingDescription { get; set; }
        public string MovementStatus { get; set; }
        public string IgnitionStatus { get; set; }

        public DateTime TimeFetched { get; set; }

        /// <summary>
        /// Shows four dashes when Speed is null or empty; otherwise joins value and unit with a
        /// space, so "80" and "km/h" give "80 km/h".
        /// </summary>
        public string DisplaySpeed { get => string.IsNullOrEmpty(Speed) ? "----" : Speed + " " + SpeedUnit; }
        public string DisplayHeadingDescription { get => string.IsNullOrEmpty(HeadingDescription) ? "----" : HeadingDescription; }

        public int viewMode { get; set; }
    }
}

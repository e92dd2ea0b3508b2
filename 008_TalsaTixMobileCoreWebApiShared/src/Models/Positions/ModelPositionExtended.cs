/*
 * Extends ModelPosition for one reported position. It adds asset and driver identity, speed,
 * heading, movement and ignition status, altitude, odometer, the age of the reading, and display
 * fields.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions
{
    public class ModelPositionExtended : ModelPosition
    {
        public ModelPositionExtended()
        {
        }

        public string AssetId { get; set; }
        public string DriverId { get; set; }
        public string DriverName { get; set; }
        public ModelSpeed Speed { get; set; }
        /// <summary>
        /// Held as text here, whereas ModelTrackPosition keeps HeadingDegrees as a short.
        /// </summary>
        public string HeadingDegrees { get; set; }
        public string HeadingDescription { get; set; }
        public CoreEnums.MovementStatus MovementStatus { get; set; }
        public CoreEnums.IgnitionStatus IgnitionStatus { get; set; }
        public int ViewMode { get; set; }
        public bool IsMbsPosition { get; set; }
        public string DisplaySource { get; set; }
        /// <summary>
        /// A short, so values above 32767 cannot be stored.
        /// </summary>
        public short DistanceSinceReading { get; set; }
        public int Altitude { get; set; }
        public int AgeOfReading { get; set; }
        public ModelOdometer Odometer { get; set; }
        public string HeadingDirection { get; set; }
    }
}

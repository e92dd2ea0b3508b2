/*
 * One point in a ModelTrack: an id, a zoned time, coordinates, location and address text, asset
 * and driver ids, heading, speed and movement status.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions
{
    public class ModelTrackPosition : ModelBase
    {
        public ModelTrackPosition()
        {
            Initialise();
        }

        /// <summary>
        /// Empty, so every property keeps its type default. Reference members such as TimeStamp,
        /// LatLng and Speed start null.
        /// </summary>
        private void Initialise()
        {
        }

        public long Id { get; set; }
        public ModelZonedDateTime TimeStamp { get; set; }
        public ModelLatitudeLongitude LatLng { get; set; }
        public string Location { get; set; }
        public string Address { get; set; }
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        public short HeadingDegrees { get; set; }
        public string HeadingDirection { get; set; }
        public ModelSpeed Speed { get; set; }
        public CoreEnums.MovementStatus MovementStatus { get; set; }
    }
}

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    /// <summary>
    /// A position with asset, driver, heading, movement and ignition details. It inherits the
    /// Counter default from DtoPosition.
    /// </summary>
    [Serializable]
    public class DtoPositionExtended : DtoPosition
    {
        public DtoPositionExtended()
        {

        }

        /// <summary>
        /// Value will be for related asset of a position.
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Value of the driver, who is in charge of an asset at the time the position is recorded.
        /// </summary>
        public string DriverId { get; set; }

        /// <summary>
        /// Value of the Driver's name.
        /// </summary>
        public string DriverName { get; set; }

        /// <summary>
        /// The Speed property is required for linking an asset to a particular speed setting.
        /// </summary>
        public DtoSpeed Speed { get; set; }

        /// <summary>
        /// The HeadingDegrees property is required for linking an asset to a particular cardinal direction.
        /// By default, this will be set to null, as it is designed for Intouch server method call and return.
        /// </summary>
        public int? HeadingDegrees { get; set; }

        /// <summary>
        /// The HeadingDescription property is required for linking an asset to a particular cardinal direction.
        /// </summary>
        public string HeadingDescription { get; set; }


        /// <summary>
        /// The MovementStatus property is required for linking an asset to a particular movement status.
        /// By default, this will be set to MovementStatusType.Unknown;
        /// </summary>
        /// <description>
        /// 0 = unknown
        /// 1 = Stopped - Engine Running
        /// 2 = Stopped - Engine Off
        /// 3 = Stopped - Status Unknown
        /// 4 = Not Stopped - Status Unknown
        /// 5 = Not Stopped - Moving
        /// </description>
        public byte MovementStatus { get; set; }

        /// <summary>
        /// The Ignition property is required for linking an asset to a particular ignition status.
        /// By default, this will be set to IgnitionStatus.Unknown;
        /// </summary>
        /// <description>
        /// 0 = unknown
        /// 1 = off
        /// 2 = on
        /// 3 = accessory
        /// 4 = error
        /// </description>
        public byte IgnitionStatus { get; set; }
        /// <summary>
        /// The value range for this field is not defined here.
        /// </summary>
        public int ViewMode { get; set; }

        /// <summary>
        /// This returns true when the position data is from a manually positioned  
        /// asset, where the underlying hardware is a Mobile Phone and the position
        /// data is also from MBS.
        /// </summary>
        public bool IsMbsPosition { get; set; }

        /// <summary>
        /// This display source will record in a position how it was created.
        /// </summary>
        public string DisplaySource { get; set; }


        /// <summary>
        /// Distance since the last reading is useful as a user can determine from it, 
        /// if an asset is not moving.
        /// </summary>
        public short? DistanceSinceReading { get; set; }
        /// <summary>
        /// These values are nullable so that an unreported value is kept separate from 0.
        /// </summary>
        public int? Altitude { get; set; }
        public int? AgeOfReading { set; get; }
        public DtoOdometer Odometer { get; set; }
        public string HeadingDirection { get; set; }
    }
}

/*
 * One point of a track as held in DtoTrack.Positions, with its time, coordinates, text location,
 * address, asset and driver ids, heading, speed and movement status.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoTrackPosition : DtoBase
    {
        public long Id { get; set; }
        public DtoZonedDateTime TimeStamp { get; set; }
        public DtoLatitudeLongitude LatLng { get; set; }
        public string Location { get; set; }
        public string Address { get; set; }
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        /// <summary>
        /// Unlike DtoPositionExtended's int? heading, this is a non-nullable short, so an absent
        /// heading reads as 0; the ids here are long rather than string.
        /// </summary>
        public short HeadingDegrees { get; set; }
        public string HeadingDirection { get; set; }
        public DtoSpeed Speed { get; set; }
        public byte MovementStatus { get; set; }

        public DtoTrackPosition()
        {

        }
    }
}

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    /// <summary>
    /// A timestamped position. The overloads differ only in whether coordinates may be null.
    /// </summary>
    [Serializable]
    public class DtoPosition : DtoBase
    {
        public DtoPosition()
        {
            // Only the parameterless constructor sets this default. Every other constructor leaves
            // Counter at 0.
            Counter = 100000000000;
        }
        /// <summary>
        /// Sets only Id. LatLng and TimeStamp stay null.
        /// </summary>
        public DtoPosition(long id)
        {
            Id = id;
        }
        public DtoPosition(long id, DtoZonedDateTime dateTime, double latitude, double longitude, string location)
            : this(dateTime, latitude, longitude, location)
        {
            Id = id;
        }
        /// <summary>
        /// Null coordinates become 0.0 through the DtoLatitudeLongitude nullable constructor.
        /// </summary>
        public DtoPosition(long id, DtoZonedDateTime dateTime, double? latitude, double? longitude, string location)
            : this(dateTime, latitude, longitude, location)
        {
            Id = id;
        }
        /// <summary>
        /// LatLng is always a new object here, so the position never shares a coordinate instance
        /// with a caller.
        /// </summary>
        public DtoPosition(DtoZonedDateTime dateTime, double latitude, double longitude, string location)
        {
            TimeStamp = dateTime;
            LatLng = new DtoLatitudeLongitude(latitude, longitude);
            Location = location;
        }
        public DtoPosition(DtoZonedDateTime dateTime, double? latitude, double? longitude, string location)
        {
            TimeStamp = dateTime;
            LatLng = new DtoLatitudeLongitude(latitude, longitude);
            Location = location;
        }

        /// <summary>
        /// The Id property is required for linking an asset to a particular position.
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// The TimeStamp date time.
        /// </summary>
        public DtoZonedDateTime TimeStamp { get; set; }

        /// <summary>
        /// The longitude and latitude of the position.
        /// </summary>
        public DtoLatitudeLongitude LatLng { get; set; }

        /// <summary>
        /// This location may be used for a string version of latitude and longitude
        /// eg: "-111.2334,3456.2457"
        /// </summary>
        public string Location { get; set; }


        /// <summary>
        /// If required, this property may have a reverse geo reference of the position.
        /// </summary>
        public string ReverseGeo { get; set; }


        /// <summary>
        /// If required, this property may have a reference between all traces and a current position.
        /// </summary>
        public long Counter { get; set; }
    }
}

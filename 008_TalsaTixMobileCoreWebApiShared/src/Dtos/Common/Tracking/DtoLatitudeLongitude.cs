/*
 * Latitude and longitude pair with an optional address, derived from DtoPosition. None of the
 * constructors names a base constructor, so each one runs DtoPosition's parameterless constructor,
 * which sets Counter to 100000000000.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoLatitudeLongitude : DtoPosition
    {
        public DtoLatitudeLongitude()
        {
        }
        public DtoLatitudeLongitude(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
        public DtoLatitudeLongitude(double latitude, double longitude, string address)
            : this(latitude, longitude)
        {
            Address = address;
        }
        /// <summary>
        /// Null coordinates become 0.0 through GetValueOrDefault, so (null, 153.0) yields Latitude
        /// 0 and Longitude 153, and a missing value cannot be told apart from a real zero.
        /// </summary>
        public DtoLatitudeLongitude(double? latitude, double? longitude)
        {
            Latitude = latitude.GetValueOrDefault();
            Longitude = longitude.GetValueOrDefault();
        }
        public DtoLatitudeLongitude(double? latitude, double? longitude, string address)
            : this(latitude, longitude)
        {
            Address = address;
        }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
    }
}

using System;

namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Distance and bounds checks for map coordinates (degrees).
    /// </summary>
    public static class MapHelper
    {
        private const double EarthRadiusMetres = 6371000d;

        /// <summary>
        /// Great-circle (haversine) distance in metres between two points.
        /// </summary>
        public static double DistanceBetweenCoordinates(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double dLat = ToRadians(latitude2 - latitude1), dLng = ToRadians(longitude2 - longitude1);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(latitude1)) * Math.Cos(ToRadians(latitude2)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadiusMetres * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        /// <summary>
        /// True when the point lies inside the south/west/north/east bounds, edges included.
        /// </summary>
        public static bool IsWithinBounds((double S, double W, double N, double E) bounds, double latitude, double longitude)
            => latitude >= bounds.S && latitude <= bounds.N && longitude >= bounds.W && longitude <= bounds.E;

        private static double ToRadians(double degrees) => degrees * Math.PI / 180d;
    }
}

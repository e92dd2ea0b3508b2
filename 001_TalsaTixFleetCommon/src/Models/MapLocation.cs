/*
 * Holds a map point as latitude, longitude and address text.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class MapLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string PhysicalAddress { get; set; }
    }
}

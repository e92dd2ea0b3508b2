/*
 * Holds one position as longitude and latitude, each a double.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class CoordinateModel
    {
        public double Longitude { get; set; }

        public double Latitude { get; set; }
    }
}

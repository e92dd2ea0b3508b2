namespace TalsaTix.Fleet.Utilities.Platform.System
{
    /// <summary>
    /// A map point (degrees) with its address text.
    /// </summary>
    public class Coordinate
    {
        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public string LocationString { get; set; }
    }
}

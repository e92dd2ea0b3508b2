namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// A position with its time kept as ISO strings and zone code, as the service sent them.
    /// </summary>
    public class PositionEntity
    {
        public string Location { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public string ReverseGeo { get; set; }
        public string TimeStampIsoDTStr { get; set; }
        public string TimeStampUtcIsoDTStr { get; set; }
        public string TimeStampTZShortCode { get; set; }
        public bool IsMbsPosition { get; set; }
    }
}

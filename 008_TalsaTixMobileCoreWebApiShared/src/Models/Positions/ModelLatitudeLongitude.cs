namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions
{
    /// <summary>
    /// Coordinate pair with an optional address, the model of DtoLatitudeLongitude.
    /// </summary>
    public class ModelLatitudeLongitude : ModelBase
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
    }
}

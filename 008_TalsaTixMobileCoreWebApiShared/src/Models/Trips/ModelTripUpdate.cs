namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    /// <summary>
    /// Notes and classification to set on the trip with this Id, the model of DtoTripUpdate.
    /// </summary>
    public class ModelTripUpdate : ModelBase
    {
        public long Id { get; set; }
        public long AssetId { get; set; }
        public long DriverId { get; set; }
        public string Notes { get; set; }
        public Selections.ModelTripClassificationType Classification { get; set; }
    }
}

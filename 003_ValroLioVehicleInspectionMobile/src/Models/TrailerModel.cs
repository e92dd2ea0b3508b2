/*
 * Holds the trailer fields stored on top of AssetModel: its ids, when it was connected and
 * disconnected, when it was last used, a set odometer reading with its date, and its site. Most of
 * the dates and ids are nullable, so an unset value reads as null.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    /// <summary>
    /// Adds the trailer details of TrailerData to AssetModel.
    /// </summary>
    public class TrailerModel : AssetModel
    {
        public long Id { get; set; }
        public DateTime? ConnectDate { get; set; }
        public DateTime? DisconnectDate { get; set; }
        public string HexTrailerId { get; set; }
        public long? LastAssetId { get; set; }
        public DateTime? LastUsed { get; set; }
        public decimal? SetOdometer { get; set; }
        public DateTime? SetOdometerDate { get; set; }
        public long SiteId { get; set; }
        public int? TrailerId { get; set; }
        public DateTime? TrailerIdDate { get; set; }
    }
}

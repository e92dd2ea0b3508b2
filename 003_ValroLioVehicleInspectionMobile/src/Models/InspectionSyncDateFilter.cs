/*
 * Pair of UTC date bounds; both default to DateTime.MinValue.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class InspectionSyncDateFilter
    {
        public DateTime FromDateUTC { get; set; }
        public DateTime LastSyncDateUTC { get; set; }
    }
}

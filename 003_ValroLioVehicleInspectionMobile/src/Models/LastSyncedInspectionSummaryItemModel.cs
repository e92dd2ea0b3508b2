/*
 * Links one asset id to its sync date filter.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class LastSyncedInspectionSummaryItemModel
    {
        public long AssetId { get; set; }
        public InspectionSyncDateFilter DateRange { get; set; }
    }
}

/*
 * Carries the inspection and asset ids whose sync status is refreshed.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class RefreshInspectionSyncStatusPayload
    {
        public long InspectionId { get; set; }
        public long AssetId { get; set; }
    }
}

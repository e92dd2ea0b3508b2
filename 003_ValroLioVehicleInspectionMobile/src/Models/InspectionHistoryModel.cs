/*
 * Display row for one past inspection, with text already formatted and a status badge. Only
 * SyncStatus raises change notifications, so after construction it alone refreshes a bound view.
 * Here the ids are strings, unlike the long ids in other models.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ValroLio.Mobile.Controls.Labels.Models;

namespace ValroLio.VehicleInspection.Mobile.Models
{
    public partial class InspectionHistoryModel : ObservableObject
    {
        public long Id { get; set; }

        public string InspectionId { get; set; }
        public string AssetId { get; set; }
        public string TemplateType { get; set; }
        public StatusBadgeModel HistoryAssetStatus { get; set; }
        public string HistoryTimeAndType { get; set; }
        public string HistoryDate { get; set; }
        public DateTime DateCompleted { get; set; }

        [ObservableProperty] private string _syncStatus;

        public bool HasSteps { get; set; }

    }
}

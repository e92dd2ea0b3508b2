/*
 * Holds the inspection in progress together with its asset, type and template, and reads
 * inspections, history and assets. Several lookups return their data through a refresh callback
 * instead of a Task. The current inspection and its asset can be reloaded into these properties by
 * the Load methods.
 */
using ValroLio.Mobile.Controls.Labels.Models;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// The inspection in progress (kept in preferences) and the inspection history.
/// </summary>
public interface IInspectionService
{
    AssetModel? CurrentInspectionAsset { get; set; }
    bool IsExternalInspection { get; set; }
    AssetType CurrentInspectionAssetType { get; set; }
    InspectionResultModel CurrentInspection { get; set; }
    TemplateModel? CurrentInspectionType { get; set; }
    bool IncludeCompleteInspectionRoute { get; }
    /// <summary>
    /// Inspection results grouped under a long key.
    /// </summary>
    Dictionary<long, List<InspectionResultModel>> InspectionHistoryPerAsset { get; set; }

    void ClearCurrentInspection();
    StatusBadgeModel GenerateInspectionStatusBadge(InspectionStatus status);
    /// <summary>
    /// The refresh callback is optional here, unlike in the other callback-style lookups.
    /// </summary>
    void GetInspection(long inspectionId, Action<InspectionResultModel> refresh = null);
    Task<InspectionResultModel> GetInspectionResultFromDatabaseByIdAsync(long id);
    Task<InspectionResultModel> GetInspectionResultFromDatabaseAsync(long inspectionId);
    Task<AssetModel?> GetAssetFromDatabaseAsync(long assetId);
    /// <summary>
    /// Results for the given date range arrive through refresh as a list.
    /// </summary>
    void GetLastSyncedInspectionSummaries(DateTime startDate, DateTime endDate, List<LastSyncedInspectionSummaryItemModel> itemModels, Action<List<InspectionResultModel>> refresh);
    void GetLatestInspection(long assetId, Action<InspectionResultModel> refresh);
    void LoadCurrentInspectionAsset();
    void SetExternalInspection(bool isExternalInspection);
    bool GetExternalInspection();
    void LoadCurrentInspection();
    Task NavigateToCurrentInspectionPage(string currentInspectionPageRoute);
    void SaveInspection(InspectionResultModel inspection);
    Task CaptureStartLocation();
    void SetCurrentInspectionForSelectedTemplate(TemplateModel templateModel);
}

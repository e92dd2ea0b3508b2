/*
 * Contract for stored inspection results, exposed as IApplicationStore.Inspections. Most reads are
 * scoped by an organisation id as well as an asset or record id. The single-record reads have
 * nullable results.
 */
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface IInspectionStore
{
    Task<long> InsertSingleAsync(InspectionResultData data, bool updateLastSync = false);
    Task<int> InsertOrReplaceAsync(List<InspectionResultData> data);
    Task<long> InsertOrReplaceAsync(InspectionResultData data, bool updateLastSync = false);
    Task<bool> UpdateAsync(InspectionResultData data);
    Task<List<InspectionResultData>> SelectByAssetAsync(long orgId, long assetId);
    Task<InspectionResultData?> SelectByIdAsync(long orgId, long id);
    Task<InspectionResultData?> SelectByInspectionIdAsync(long orgId, long inspectionId);
    Task<InspectionResultData?> SelectByInspectionIdAndLocallyCreatedAsync(long orgId, long inspectionId, bool isLocallyCreated);
    Task DeleteByIdAsync(long id);
    /// <summary>
    /// Filters by a list of asset ids and an InspectionDateRangeFilter instead of a single asset.
    /// </summary>
    Task<List<InspectionResultData>> SelectByOrganizationAndDateRangesAsync(long orgId, List<long> assetIds, InspectionDateRangeFilter dateRange);
    Task<InspectionResultData?> SelectLatestByAssetAsync(long orgId, long assetId);
    Task ClearData();
}

/*
 * Reads and writes inspections: one inspection by id, history by date range, last-synced
 * summaries, the latest inspection for an asset, and posting a new result.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IInspectionRepository
    {
        Task<InspectionResultDto> GetInspectionByIdAsync(long orgId, long inspectionId);
        Task<List<InspectionResultDto>> GetInspectionHistoryByDateAsync(long orgId, long assetId, DateRangeFilterDto stepLibraryIds);
        /// <summary>
        /// This obsolete overload takes the asset id and a sync date filter as separate arguments.
        /// The overload below takes a single LastSyncedInspectionSummaryDto instead.
        /// </summary>
        [Obsolete]
        Task<List<InspectionSummaryDto>> GetLastSyncedInspectionSummariesAsync(long orgId, long assetId, SyncDateFilterDto dateRange);
        Task<List<InspectionSummaryDto>> GetLastSyncedInspectionSummariesAsync(long orgId, LastSyncedInspectionSummaryDto dto);
        Task<InspectionResultDto> GetLatestInspectionByAssetIdAsync(long orgId, long assetId);
        Task<InspectionResultDto> PostInspection(InspectionResultDto inspectionDto);
    }
}

using System;
using System.Collections.Generic;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for inspections. Every read hands its result to a callback, and SaveInspection
/// returns nothing, so callers get no completion or failure signal from these members.
/// </summary>
public interface IInspectionRequests
{
    #region Methods

    /// <summary>
    /// Saves an inspection.
    /// </summary>
    /// <param name="inspection">The inspection to save.</param>
    void SaveInspection(InspectionResultModel inspection);

    /// <summary>
    /// Gets the inspection.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    /// <param name="inspectionId">The inspection id.</param>
    /// <param name="refresh">Action to take.</param>
    void GetInspection(long orgId, long inspectionId, Action<InspectionResultModel> refresh);

    /// <summary>
    /// Gets the latest inspection.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    /// <param name="assetId">The asset id.</param>
    /// <param name="refresh">Action to take.</param>
    void GetLatestInspection(long orgId, long assetId, Action<InspectionResultModel> refresh);

    /// <summary>
    /// Gets the last synced inspection summaries.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    /// <param name="startDate">The start date.</param>
    /// <param name="endDate">The end of date.</param>
    /// <param name="itemModels">The item models to check against.</param>
    /// <param name="refresh">Action to take.</param>
    void GetLastSyncedInspectionSummaries(long orgId, DateTime startDate, DateTime endDate,
        List<LastSyncedInspectionSummaryItemModel> itemModels, Action<List<InspectionResultModel>> refresh);

    #endregion
}

/*
 * Wraps a shared IDataStore with reads and writes for InspectionResultData rows, scoping each read
 * by organisation id plus an asset, row or inspection id. Two of the insert methods can also
 * record an Inspections sync mark in the "DataLastSynced" preference entry once the row is
 * written. The date-range query combines one lookup per asset with a fallback to step-less
 * results, then sorts the merged list in memory. The other methods log and then pass straight
 * through to the store.
 */
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class InspectionStore : IInspectionStore
{
    private readonly ILogger<InspectionStore> _logger;
    private readonly IDataStore _store;
    private readonly IPreferences _preferences;

    public InspectionStore(ILogger<InspectionStore> logger, IDataStore store, IPreferences preferences)
    {
        _logger = logger;
        _store = store;
        _preferences = preferences;
    }

    public async Task<long> InsertSingleAsync(InspectionResultData data, bool updateLastSync = false)
    {
        // The store's return value is logged as the inserted id and returned unchanged.
        var results = await _store.InsertSingleAsync(data);
        _logger.LogDebug("Inserted inspection {id}", results);

        // Read-modify-write on the preference entry: a missing entry starts from a new
        // DataLastSynced, only the Inspections category is updated, and the whole object is saved
        // back. Because this runs after the awaited insert, an insert that throws leaves the sync
        // mark untouched.
        if (updateLastSync)
        {
            var lastSynced = _preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced") ?? new DataLastSynced(); 
            lastSynced.UpdateLastSynced(DataCategory.Inspections, "");
            _preferences.SetLocalStorage("DataLastSynced", lastSynced);
        }

        return results;
    }

    public async Task<int> InsertOrReplaceAsync(List<InspectionResultData> data)
    {
        var results = 0;

        // An empty list returns 0 without calling the store, and a null list throws on Count. The
        // logged number is the input count, not the store's result.
        if (data.Count > 0)
        {
            results = await _store.InsertOrReplaceAsync(data);

            _logger.LogDebug("Inserted {count} inspection result(s)", data.Count);
        }

        return results;
    }

    public async Task<long> InsertOrReplaceAsync(InspectionResultData data, bool updateLastSync = false)
    {
        var results = await _store.InsertOrReplaceAsync(data);

        if (updateLastSync)
        {
            var lastSynced = _preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced") ?? new DataLastSynced(); 
            lastSynced.UpdateLastSynced(DataCategory.Inspections, "");
            _preferences.SetLocalStorage("DataLastSynced", lastSynced);
        }

        return results;
    }

    public async Task<bool> UpdateAsync(InspectionResultData data)
    {
        return await _store.UpdateAsync(data);
    }

    public async Task<List<InspectionResultData>> SelectByAssetAsync(long orgId, long assetId)
    {
        _logger.LogDebug("Selecting inspection results for {id} in {org}", assetId, orgId);
        return await _store.SelectAsync<InspectionResultData>(x => x.OrganisationId == orgId && x.AssetId == assetId);
    }

    public async Task<InspectionResultData?> SelectByIdAsync(long orgId, long id)
    {
        _logger.LogDebug("Selecting inspection result for {id} in {org}", id, orgId);
        var results = await _store.SelectAsync<InspectionResultData>(x => x.OrganisationId == orgId && x.Id == id);
        // Returns the first match, or null when there is none. The organisation filter means an id
        // that belongs to another organisation also yields null.
        return results.FirstOrDefault();
    }

    public async Task<InspectionResultData?> SelectByInspectionIdAsync(long orgId, long inspectionId)
    {
        _logger.LogDebug("Selecting inspection result for {id} in {org}", inspectionId, orgId);
        var results = await _store.SelectAsync<InspectionResultData>(x => x.OrganisationId == orgId && x.InspectionId == inspectionId);
        return results.FirstOrDefault();
    }

    public async Task<InspectionResultData?> SelectByInspectionIdAndLocallyCreatedAsync(long orgId, long inspectionId,
        bool isLocallyCreated)
    {
        _logger.LogDebug("Selecting inspection result for {id} in {org} locally created {local}", inspectionId, orgId, isLocallyCreated);
        // Returns the first row where the organisation, the inspection id and the IsLocallyCreated
        // flag all match.
        var results = await _store.SelectAsync<InspectionResultData>(x => x.OrganisationId == orgId && x.InspectionId == inspectionId && x.IsLocallyCreated == isLocallyCreated);
        return results.FirstOrDefault();
    }

    /// <summary>
    /// Removes the given inspection result
    /// </summary>
    /// <param name="id">The inspection result id</param>
    public async Task DeleteByIdAsync(long id)
    {
        _logger.LogDebug("Deleting inspection result with id {id}", id);
        await _store.DeleteSingleAsync<InspectionResultData, long>(id);
    }

    /// <summary>
    /// Selects a list of inspection results by organisation id and date range
    /// </summary>
    /// <param name="orgId">The organisation ID</param>
    /// <param name="dateRange">The date range</param>
    /// <returns>A list of inspection results</returns>
    public async Task<List<InspectionResultData>> SelectByOrganizationAndDateRangesAsync(long orgId, List<long> assetIds, InspectionDateRangeFilter dateRange)
    {
        _logger.LogDebug("Selecting inspection results in {org} by date range", orgId);
        var inspections = new List<InspectionResultData>();

        // A null or empty asset list returns an empty list without querying.
        if (assetIds == null || assetIds.Count == 0)
        {
            return inspections;
        }

        foreach (var assetId in assetIds)
        {
            // Runs one query per asset, and both date bounds are inclusive.
            var inspection = await _store.SelectAsync<InspectionResultData>(x =>
                x.OrganisationId == orgId && x.AssetId == assetId &&
                x.DateTimeCompleted >= dateRange.StartDate && x.DateTimeCompleted <= dateRange.EndDate);

            // When an asset has no result completed inside the range, every result for that asset
            // with no steps is taken instead, whatever its date.
            if (inspection.Count == 0)
            {
                inspections.AddRange(await _store.SelectAsync<InspectionResultData>(x =>
                    x.OrganisationId == orgId && x.AssetId == assetId && x.Steps.Count == 0));
            }
            else
            {
                inspections.AddRange(inspection);
            }
        }

        List<InspectionResultData> orderedInspections = new();

        // Sorts by asset id ascending, then newest completion first. For assets [5, 3], where 5
        // has two in-range results and 3 falls back to one step-less row, the output is asset 3's
        // row, then asset 5's rows from newest to oldest.
        orderedInspections.AddRange(inspections.OrderBy(x => x.AssetId).ThenByDescending(x => x.DateTimeCompleted));

        return orderedInspections;
    }

    public async Task<InspectionResultData?> SelectLatestByAssetAsync(long orgId, long assetId)
    {
        _logger.LogDebug("Selecting inspection results for {id} in {org}", assetId, orgId);
        var results = await _store.SelectAsync<InspectionResultData>(x => x.OrganisationId == orgId && x.AssetId == assetId);
        // Loads every result for the asset and orders them in memory by DateTimeCompleted
        // descending. The first one is the latest, or null when the asset has none.
        return results.OrderByDescending(x => x.DateTimeCompleted).FirstOrDefault();
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL InspectionResultData");
        // Removes InspectionResultData rows for every organisation, not just one.
        await _store.DeleteAllAsync<InspectionResultData>();
    }
}

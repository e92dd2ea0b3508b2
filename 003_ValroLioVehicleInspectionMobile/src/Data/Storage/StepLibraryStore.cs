/*
 * Keeps step library entries, and the step records of inspections, in the shared IDataStore. Lists
 * are saved by insert-or-replace; steps are read by library ids or by organisation, and records by
 * inspection id.
 */
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class StepLibraryStore : IStepLibraryStore
{
    private readonly ILogger<StepLibraryStore> _logger;
    private readonly IDataStore _store;

    public StepLibraryStore(ILogger<StepLibraryStore> logger, IDataStore store)
    {
        _logger = logger;
        _store = store;
    }

    public async Task<long> SaveAsync(List<StepLibraryData> data)
    {
        // A null list throws on Count before the store is called.
        _logger.LogDebug("Saving {count} step(s)", data.Count);
        return await _store.InsertOrReplaceAsync(data);
    }

    public async Task<long> SaveAsync(List<StepRecordData> data)
    {
        _logger.LogDebug("Saving {count} step record(s)", data.Count);
        return await _store.InsertOrReplaceAsync(data);
    }

    public async Task<List<StepLibraryData>> GetStepLibraryByIdAsync(List<long> stepLibraryId)
    {
        _logger.LogDebug("Retrieving {count} step(s)", stepLibraryId.Count);
        // Matches any row whose StepLibraryId is in the list, so listing an id twice does not
        // return its row twice.
        return await _store.SelectAsync<StepLibraryData>(x => stepLibraryId.Contains(x.StepLibraryId));
    }

    public async Task<List<StepRecordData>> GetStepRecordByIdAsync(long inspectionId)
    {
        _logger.LogDebug("Retrieving step records for {inspection}", inspectionId);
        // Loads every StepRecordData row, then filters them in memory by inspection id.
        return (await _store.SelectAsync<StepRecordData>()).Where(x => x.InspectionId == inspectionId).ToList();
    }

    public async Task<List<StepLibraryData>> GetStepLibraryByOrgIdAsync(long orgId)
    {
        var results = await _store.SelectAsync<StepLibraryData>(x => x.OrganisationId == orgId);
        _logger.LogDebug("Retrieved {count} steplibraries for {org}", results.Count, orgId);

        return results;
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL StepLibraryData");
        // Clears StepLibraryData only; StepRecordData rows stay.
        await _store.DeleteAllAsync<StepLibraryData>();
    }
}

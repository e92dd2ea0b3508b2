/*
 * Stores open issues for assets in the shared IDataStore. Before the list save does its
 * insert-or-replace, it loads the stored rows for the same issue ids that already hold media paths
 * and merges those paths into the incoming rows, so the replace keeps them. The single-row save
 * writes the row as given, without that merge.
 */
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class OpenIssueStore : IOpenIssueStore
{
    private readonly ILogger<OpenIssueStore> _logger;
    private readonly IDataStore _store;

    public OpenIssueStore(ILogger<OpenIssueStore> logger, IDataStore store)
    {
        _logger = logger;
        _store = store;
    }

    /// <summary>
    /// Returns all open issues for the asset in the organisation, not one issue by id.
    /// </summary>
    public async Task<List<OpenIssueData>> GetOpenIssueByIdAsync(long orgId, long assetId)
    {
        _logger.LogDebug("Retrieving open issue for {assetId} in {org}", assetId, orgId);
        var results = await _store.SelectAsync<OpenIssueData>(x => x.OrganisationId == orgId && x.AssetId == assetId);
        return results;
    }

    public async Task<OpenIssueData?> SelectByIdAsync(long orgId, long id)
    {
        _logger.LogDebug("Selecting open issue for {id} in {org}", id, orgId);
        var results = await _store.SelectAsync<OpenIssueData>(x => x.OrganisationId == orgId && x.OpenIssueId == id);
        return results.FirstOrDefault();
    }

    public async Task<long> SaveAsync(List<OpenIssueData> data)
    {
        // Null or empty input returns 0 without touching the store.
        if (data == null || data.Count == 0)
        {
            return 0;
        }

        var openIssueIds = data.Select(d => d.OpenIssueId).Distinct().ToList();

        // Only stored rows that have at least one media path are loaded, because rows without
        // paths have nothing to merge.
        var existingRecords = await _store.SelectAsync<OpenIssueData>(
            x => openIssueIds.Contains(x.OpenIssueId) && x.MediaPaths != null && x.MediaPaths.Count > 0
        );

        // Keyed by OpenIssueId. Two stored rows with the same issue id make ToDictionary throw.
        var existingMediaMap = existingRecords.ToDictionary(r => r.OpenIssueId, r => r.MediaPaths ?? []);

        foreach (var newData in data)
        {
            if (existingMediaMap.TryGetValue(newData.OpenIssueId, out var existingMediaPaths))
            {
                var newMediaPaths = newData.MediaPaths ?? [];
                // Incoming paths come first, then the stored ones, and a duplicate is dropped at
                // its later position: new [a, b] with stored [b, c] gives [a, b, c]. The caller's
                // objects are changed in place.
                newData.MediaPaths = newMediaPaths.Concat(existingMediaPaths).Distinct().ToList();
            }
        }

        if (data.Count > 0)
        {
            var results = await _store.InsertOrReplaceAsync(data);

            _logger.LogDebug("Inserted {count} open issues result(s)", data.Count);

            return results;
        }

        return 0;
    }


    public async Task<long> SaveAsync(OpenIssueData data)
    {
        var results = await _store.InsertOrReplaceAsync(data);
        _logger.LogDebug("Inserted open issue {id}", data.OpenIssueId);

        return results;
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL OpenIssueData");
        await _store.DeleteAllAsync<OpenIssueData>();
    }
}

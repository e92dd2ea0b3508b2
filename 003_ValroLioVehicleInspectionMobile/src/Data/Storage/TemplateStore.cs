/*
 * Manages templates and the TemplateAssetData links that tie templates to assets, both held in the
 * shared IDataStore. Lookups by asset go through the links: the asset's links give template ids,
 * which then select the TemplateData rows. AddTemplateAssetData rebuilds an asset's links from a
 * template list by deleting links first and inserting fresh ones after. The template list save can
 * also stamp the Templates category in the "DataLastSynced" preference entry.
 */
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class TemplateStore : ITemplateStore
{
    private readonly ILogger<TemplateStore> _logger;
    private readonly IDataStore _store;
    private readonly IPreferences _preferences;

    public TemplateStore(ILogger<TemplateStore> logger, IDataStore store, IPreferences preferences)
    {
        _logger = logger;
        _store = store;
        _preferences = preferences;
    }

    public async Task<List<TemplateData>> GetTemplatesByAssetIdAsync(long assetId)
    {
        // Retrieve the template assets connected to the assetId
        var templateAssets = await _store.SelectAsync<TemplateAssetData>(x => x.AssetId == assetId);
        _logger.LogDebug("Retrieved {count} template(s) for {asset}", templateAssets.Count, assetId);

        // An asset with no links yields an empty list without a second query.
        if (templateAssets.Count != 0)
        {
            // Extract the templateIds from the retrieved template assets and select corresponding template data
            var templateIds = templateAssets.Select(template => template.TemplateId).ToList();

            _logger.LogDebug("Found {count} template id(s) for {asset}", templateIds.Count, assetId);

            return await _store.SelectAsync<TemplateData>(x => templateIds.Contains(x.TemplateId));
        }
        else
        {
            return [];
        }
    }

    public async Task<List<TemplateData>> GetTemplatesByOrgIdAsync(long orgId)
    {
        var results = await _store.SelectAsync<TemplateData>(x => x.OrganisationId == orgId);
        _logger.LogDebug("Retrieved {count} template(s) for {org}", results.Count, orgId);
        return results;
    }

    public async Task<long> SaveAsync(List<TemplateData> data, bool updateLastSync = false)
    {
        var results = await _store.InsertOrReplaceAsync(data);
        // The store's result is logged as the count and returned.
        _logger.LogDebug("Inserted {count} template(s)", results);

        // Uses the same read-modify-write as the inspection saves: a missing entry gives a new
        // DataLastSynced, only Templates is updated, and the object is saved back after the write
        // completes.
        if (updateLastSync)
        {
            var lastSynced = _preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced") ?? new DataLastSynced(); 
            lastSynced.UpdateLastSynced(DataCategory.Templates, "");
            _preferences.SetLocalStorage("DataLastSynced", lastSynced);
        }

        return results;
    }

    public async Task<List<TemplateAssetData>> GetTemplateAssetLinksByOrgIdAsync(long orgId)
    {
        var results = await _store.SelectAsync<TemplateAssetData>(x => x.OrganisationId == orgId);
        _logger.LogDebug("Retrieved {count} templateAssetLink(s) for {org}", results.Count, orgId);
        return results;
    }

    public async Task<long> SaveAsync(List<TemplateAssetData> data)
    {
        var results = await _store.InsertOrReplaceAsync(data);
        _logger.LogDebug("Inserted {count} templateAssetLinks(s)", results);
        return results;
    }

    public async Task AddTemplateAssetData(List<TemplateData> data, long assetId)
    {
        // Null or empty input returns before anything is deleted, so the asset keeps its existing
        // links.
        if (data == null || data.Count == 0)
        {
            return;
        }

        // Determine the organization ID from the incoming data
        var orgId = data.First().OrganisationId;

        // Delete all TemplateAssetData where organisation does not match org
        if (orgId != 0)
        {
            // Removes every link, for any asset, whose organisation differs from the first
            // template's organisation. This step is skipped when that id is 0, and later
            // templates' organisation ids are not checked.
            await _store.DeleteAsync<TemplateAssetData>(x => x.OrganisationId != orgId);
            _logger.LogDebug("Deleted templates with mismatched OrganisationId for assetId: {assetId}", assetId);
        }

        // Delete all TemplateAssets associated with the assetId
        if (assetId != 0)
        {
            // Clears this asset's links before the insert, which would otherwise be removed as
            // well. For asset id 0 this step is skipped, so links are only added or replaced.
            await _store.DeleteAsync<TemplateAssetData>(x => x.AssetId == assetId);
            _logger.LogDebug("Deleted all templates for assetId: {assetId}", assetId);
        }

        // Insert all incoming templates
        _logger.LogDebug("Incoming template {count}", data.Count);

        var templatesToInsert = new List<TemplateAssetData>();

        foreach (var template in data)
        {
            // Each link takes its template's own OrganisationId. Example: templates 7 and 9 of
            // organisation 2 for asset 4 first remove the links of other organisations and of
            // asset 4, then insert (asset 4, template 7, org 2) and (asset 4, template 9, org 2).
            templatesToInsert.Add(new TemplateAssetData
            {
                AssetId = assetId,
                TemplateId = template.TemplateId,
                OrganisationId = template.OrganisationId
            });
        }

        if (templatesToInsert.Count > 0)
        {
            await _store.InsertOrReplaceAsync(templatesToInsert);
            _logger.LogDebug("Templates to insert {count}", templatesToInsert.Count);
        }
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL TemplateAssetData and TemplateData");
        // Deletes the links before the templates they point to.
        await _store.DeleteAllAsync<TemplateAssetData>();
        await _store.DeleteAllAsync<TemplateData>();
    }
}

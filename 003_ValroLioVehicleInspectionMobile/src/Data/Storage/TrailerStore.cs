/*
 * Persists trailer records through the shared data store, keyed by AssetId, and reads them back by
 * a list of ids, by organisation, by a single id or by description without regard to case. Any
 * save gives a record whose AssetId is 0 a random id that no stored trailer uses yet. Batch saves
 * drop repeated AssetIds and carry over the stored Id, LastUsed and IsLocallyCreated of records
 * already present, so an incoming copy does not overwrite them. Afterwards they can stamp the
 * Trailers category in the "DataLastSynced" preference entry. Removing unlinked trailers is handed
 * to StoreHelper together with this store and logger.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Helpers;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class TrailerStore : ITrailerStore
{
    private readonly ILogger<TrailerStore> _logger;
    private readonly IDataStore _store;
    private readonly IPreferences _preferences;

    public TrailerStore(ILogger<TrailerStore> logger, IDataStore store, IPreferences preferences)
    {
        _logger = logger;
        _store = store;
        _preferences = preferences;
    }

    /// <summary>
    /// Filters stored trailers to those whose AssetId appears in the given list.
    /// </summary>
    public async Task<List<TrailerData>> GetSelectedTrailersAsync(List<long> trailers)
    {
        _logger.LogDebug("Getting data for {count} trailer(s)", trailers?.Count ?? 0);

        var data = await _store.SelectAsync<TrailerData>(x => trailers.Contains(x.AssetId));

        return data;
    }

    public async Task<List<TrailerData>> GetTrailersAsync()
    {
        _logger.LogDebug("Getting Trailer Data");
        var data = await _store.SelectAsync<TrailerData>();
        return data;
    }

    /// <summary>
    /// The passed object itself receives the generated AssetId, so the caller sees the new id after
    /// the call; the store's result is returned unchanged.
    /// </summary>
    public async Task<long> SaveAsync(TrailerData data)
    {
        if (data.AssetId == 0)
            data.AssetId = await GenerateUniqueAssetIdAsync();

        _logger.LogDebug("Inserting {record}", data.AssetId);
        return await _store.InsertOrReplaceAsync(data);
    }
    /// <summary>
    /// Trailers arriving with AssetId 0 are all kept and each gets its own id, while every other
    /// AssetId keeps only its last entry: incoming ids [5, 0, 5, 0] become the last 5 plus both 0
    /// entries, three records in all.
    /// </summary>
    public async Task<long> SaveAsync(List<TrailerData> data, bool updateLastSync = false)
    {
        var assetIds = data.Select(x => x.AssetId).ToList();
        // This lookup uses the ids as received, before duplicates are dropped and zero ids
        // replaced, so a newly generated id never matches a row here.
        var existingTrailers = await _store.SelectAsync<TrailerData>(x => assetIds.Contains(x.AssetId));
        var existingTrailersDict = existingTrailers.ToDictionary(x => x.AssetId, x => x);

        // Remove duplicates in the incoming data
        data = data.GroupBy(x => x.AssetId).SelectMany(g => g.Key == 0 ? g : g.TakeLast(1)).ToList();

        // Preserved values if found as data would reset them back to default during SaveAsync if null
        foreach (var trailer in data)
        {
            // Ensure that the asset has its own id and does not conflict with an exist asset
            if (trailer.AssetId == 0)
                trailer.AssetId = await GenerateUniqueAssetIdAsync();

            // Only trailers already in storage take these stored values; new ones keep whatever
            // the incoming object holds.
            if (existingTrailersDict.TryGetValue(trailer.AssetId, out var existingTrailer))
            {
                // Preserve the value that we do not want to overwrite in storage
                trailer.Id = existingTrailer.Id;
                trailer.LastUsed = existingTrailer.LastUsed;
                trailer.IsLocallyCreated = existingTrailer.IsLocallyCreated;
            }
        }
        
        var result = await _store.InsertOrReplaceAsync(data);
        
        // The sync stamp is written only after the insert has completed, and a fresh
        // DataLastSynced is used when none is stored yet.
        if (updateLastSync)
        {
            var dataLastSynced = _preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced") ?? new DataLastSynced();
            dataLastSynced.UpdateLastSynced(Models.Enums.DataCategory.Trailers, "");

            _preferences.SetLocalStorage("DataLastSynced", dataLastSynced);
        }
        return result;
    }

    public Task<List<TrailerData>> SelectByOrganisationAsync(long orgId)
    {
        _logger.LogDebug("Selecting assets for {orgId}", orgId);
        
        return _store.SelectAsync<TrailerData>(x => x.OrganisationId == orgId);
    }

    public async Task<TrailerData?> SelectTrailerByIdAsync(long assetId)
    {
        _logger.LogDebug("Selecting {asset}", assetId);

        var trailer = await _store.SelectSingleAsync<TrailerData>(x => x.AssetId == assetId);

        return trailer;
    }

    /// <summary>
    /// Both sides are lowered, so "Flatbed" and "FLATBED" match the same row.
    /// </summary>
    public async Task<TrailerData?> SelectTrailerByDescriptionAsync(string description)
    {
        _logger.LogDebug("Selecting {description}", description);
        string lowerDescription = description.ToLower();
        var trailer = await _store.SelectSingleAsync<TrailerData>(x => x.Description.ToLower() == lowerDescription);

        return trailer; 
    }

    public Task RemoveUnlinkedTrailers(List<TrailerData> data)
    {
       return StoreHelper.RemoveUnlinkedTrailers(_store, _logger, data);
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL TrailerData");
        await _store.DeleteAllAsync<TrailerData>();
    }

    /// <summary>
    /// random.Next(1, int.MaxValue) yields 1 to int.MaxValue - 1 and never 0, so the result cannot
    /// be taken for an unassigned id; each candidate costs one store query, and the loop repeats
    /// until no trailer holds it.
    /// </summary>
    private async Task<long> GenerateUniqueAssetIdAsync()
    {
        Random random = new();
        long newAssetId;
        do
        {
            newAssetId = random.Next(1, int.MaxValue);
        }
        while (await _store.SelectSingleAsync<TrailerData>(x => x.AssetId == newAssetId) != null);

        return newAssetId;
    }
}

/*
 * Persists vehicle records through the shared data store, keyed by AssetId, with lookups by
 * organisation, by a single id or by description without regard to case. A single save assigns a
 * random unused AssetId when it is 0. The batch save keeps only the last entry per AssetId and
 * assigns no ids. In a batch, each record first takes the caller's isLocallyCreated flag, but
 * records already stored keep their stored Id, LastUsed and IsLocallyCreated. Afterwards the batch
 * save can update the Vehicles category in the "DataLastSynced" preference entry, and removing
 * unlinked vehicles is handed to StoreHelper.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Helpers;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class VehicleStore : IVehicleStore
{
    private readonly ILogger<VehicleStore> _logger;
    private readonly IDataStore _store;
    private readonly IPreferences _preferences;

    public VehicleStore(ILogger<VehicleStore> logger, IDataStore store, IPreferences preferences)
    {
        _logger = logger;
        _store = store;
        _preferences = preferences;
    }

    /// <summary>
    /// The passed object itself receives any generated AssetId before it is inserted or replaced.
    /// </summary>
    public async Task<long> SaveAsync(VehicleData data)
    {
        if (data.AssetId == 0)
            data.AssetId = await GenerateUniqueAssetIdAsync();

        _logger.LogDebug("Inserting {record}", data.AssetId);
        return await _store.InsertOrReplaceAsync(data);
    }
    /// <summary>
    /// Entries with AssetId 0 collapse like any other id: incoming ids [7, 7, 0, 0] leave the last
    /// 7 and the last 0, two records.
    /// </summary>
    public async Task<long> SaveAsync(List<VehicleData> data, bool updateLastSync = false, bool isLocallyCreated = false)
    {
        var assetIds = data.Select(x => x.AssetId).ToList();
        // The lookup uses the ids as received, before duplicates are dropped.
        var existingVehicles = await _store.SelectAsync<VehicleData>(x => assetIds.Contains(x.AssetId));
        var existingVehiclesDict = existingVehicles.ToDictionary(x => x.AssetId, x => x);

        // Remove duplicates in the incoming data
        data = data.GroupBy(x => x.AssetId).Select(g => g.Last()).ToList();

        // Preserved values if found as data would reset them back to default during SaveAsync if null
        data.ForEach(vehicle =>
        {
            // The flag is set before the stored-value check, so existing rows end with their
            // stored IsLocallyCreated and only new rows keep the argument.
            vehicle.IsLocallyCreated = isLocallyCreated;

            // Preserve the value that we do not want to overwrite in storage
            if (existingVehiclesDict.TryGetValue(vehicle.AssetId, out var existingVehicle))
            {
                vehicle.Id = existingVehicle.Id;
                vehicle.LastUsed = existingVehicle.LastUsed;
                vehicle.IsLocallyCreated = existingVehicle.IsLocallyCreated;
            }
        });
        
        var result = await _store.InsertOrReplaceAsync(data);
        
        // The sync stamp is written only after the insert completes; a fresh DataLastSynced is
        // used when none is stored.
        if (updateLastSync)
        {
            var dataLastSynced = _preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced") ?? new DataLastSynced();
            dataLastSynced.UpdateLastSynced(Models.Enums.DataCategory.Vehicles, "");

            _preferences.SetLocalStorage("DataLastSynced", dataLastSynced);
        }

        return result;
    }

    public async Task<List<VehicleData>> SelectByOrganisationAsync(long orgId)
    {
        return await _store.SelectAsync<VehicleData>(x => x.OrganisationId == orgId);
    }

    public async Task<VehicleData?> SelectVehicleByIdAsync(long assetId)
    {
        _logger.LogDebug("Selecting {asset}", assetId);

        var trailer = await _store.SelectSingleAsync<VehicleData>(x => x.AssetId == assetId);

        return trailer;
    }

    /// <summary>
    /// Both sides are lowered, so matching ignores case.
    /// </summary>
    public async Task<VehicleData?> SelectVehicleByDescriptionAsync(string description)
    {
        _logger.LogDebug("Selecting {description}", description);
        string lowerDescription = description.ToLower();
        var trailer = await _store.SelectSingleAsync<VehicleData>(x => x.Description.ToLower() == lowerDescription);

        return trailer;
    }

    public Task RemoveUnlinkedVehicles(List<VehicleData> data)
    {
        return StoreHelper.RemoveUnlinkedVehicles(_store, _logger, data);
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL VehicleData");
        await _store.DeleteAllAsync<VehicleData>();
    }

    /// <summary>
    /// Candidates run from 1 to int.MaxValue - 1, never 0; each costs one store query until no
    /// vehicle holds that AssetId.
    /// </summary>
    private async Task<long> GenerateUniqueAssetIdAsync()
    {
        Random random = new();
        long newAssetId;
        do
        {
            newAssetId = random.Next(1, int.MaxValue);
        }
        while (await _store.SelectSingleAsync<VehicleData>(x => x.AssetId == newAssetId) != null);

        return newAssetId;
    }
}

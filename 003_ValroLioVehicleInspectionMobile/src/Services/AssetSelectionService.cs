/*
 * Keeps the chosen vehicle, the chosen trailers and a sort type for each list as one
 * SelectedAssets object stored under the "SelectedAsset" preference key. Every getter first
 * reloads that object from preferences, so stored values replace whatever is held in memory. Every
 * setter changes the in-memory object and writes the whole object back. Vehicle and trailer
 * changes are announced through two events, and full vehicle or trailer models are fetched from
 * the application store by the saved ids.
 */
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

internal class AssetSelectionService : IAssetSelectionService
{
    public event SelectedTrailersChangedAsync<EventArgs> SelectedTrailersChanged;
    public event SelectedAssetChangedAsync<EventArgs> SelectedVehicleChanged;

    private readonly ILogger<AssetSelectionService> _logger;
    private readonly IPreferences _preferences;
    private readonly IApplicationStore _store;

    /// <summary>
    /// Cache of the last loaded or changed selection. GetPreferences replaces it on each read, so a
    /// setter carries over the other fields as they were at the last read or clear.
    /// </summary>
    private SelectedAssets _selectedAssets;
    public AssetSelectionService(ILogger<AssetSelectionService> logger, IApplicationStore store, IPreferences preferences)
    {
        _logger = logger;
        _store = store;
        _preferences = preferences;
        _selectedAssets = new SelectedAssets(); 
    }

    /// <summary>
    /// Method <c>ClearSelections</c>
    /// </summary>
    public void ClearSelections()
    {
        // With the key gone, the next GetPreferences call takes its else branch, so the trailers
        // and both sort types also return to their defaults, not only the vehicle.
        _preferences.Remove("SelectedAsset"); // Clear Vehicle Preference
        _selectedAssets = new SelectedAssets();
    }

    /// <summary>
    /// Method <c>ClearSubscriptions</c>
    /// </summary>
    public void ClearSubscriptions()
    {
        // GetInvocationList returns an array snapshot, so removing each delegate inside the loop
        // does not disturb the iteration. Afterwards both events are null and the Set methods
        // raise nothing.
        if (SelectedVehicleChanged is not null)
        {
            foreach (var subscriber in SelectedVehicleChanged.GetInvocationList())
                SelectedVehicleChanged -= (SelectedAssetChangedAsync<EventArgs>)subscriber;
        }

        if (SelectedTrailersChanged is not null)
        {
            foreach (var subscriber in SelectedTrailersChanged.GetInvocationList())
                SelectedTrailersChanged -= (SelectedTrailersChangedAsync<EventArgs>)subscriber;
        }
    }

    /// <summary>
    /// Method <c>GetSelectedTrailers</c>
    /// </summary>
    public List<long> GetSelectedTrailers()
    {
        GetPreferences();

        // Return a deep copy of the data rather than the reference to the collection.
        List<long> originalCollection = _selectedAssets.SelectedTrailers;

        // SetCount sizes the new list to the source count before AsSpan exposes its backing
        // storage, so CopyTo has room. For example, stored ids 4, 7, 9 give a separate
        // three-element list 4, 7, 9 that callers can change without touching the cached
        // selection.
        var amount = originalCollection.Count;
        List<long> copyCollection = new List<long>(amount);
        CollectionsMarshal.SetCount(copyCollection, amount);
        var spanCopy = CollectionsMarshal.AsSpan(copyCollection);

        int pos = 0;
        var original = CollectionsMarshal.AsSpan(originalCollection);
        original.CopyTo(spanCopy.Slice(pos, original.Length));
        pos += original.Length;

        return copyCollection;
    }

    /// <summary>
    /// Method <c>GetSelectedTrailersAsync</c>
    /// </summary>
    public async Task<List<TrailerModel>> GetSelectedTrailersAsync()
    {
        GetPreferences();

        return (await _store.Trailers.GetSelectedTrailersAsync(_selectedAssets.SelectedTrailers)).ToUIModelCollection();
    }

    /// <summary>
    /// Method <c>GetSelectedTrailerSortType</c>
    /// </summary>
    public AssetSortType GetSelectedTrailerSortType()
    {
        GetPreferences();

        // The sort type is held as an int inside SelectedAssets and cast back to the enum here;
        // SetSelectedTrailerSortType does the reverse cast.
        return (AssetSortType)_selectedAssets.SelectedTrailerSortType;
    }

    /// <summary>
    /// Method <c>GetSelectedVehicleAsync</c>
    /// </summary>
    public async Task<VehicleModel> GetSelectedVehicleAsync()
    {
        GetPreferences();

        return (await _store.Vehicles.SelectVehicleByIdAsync(_selectedAssets.SelectedAssetId)).ToUIModel();
    }

    /// <summary>
    /// Method <c>GetSelectedVehicleId</c>
    /// </summary>
    public long GetSelectedVehicleId()
    {
        GetPreferences();

        return _selectedAssets.SelectedAssetId;
    }

    /// <summary>
    /// Method <c>GetSelectedVehicleSortType</c>
    /// </summary>
    public AssetSortType GetSelectedVehicleSortType()
    {
        GetPreferences();

        return (AssetSortType)_selectedAssets.SelectedAssetSortType;
    }

    /// <summary>
    /// Method <c>InvokeSelectedTrailersChanged</c>
    /// </summary>
    public void InvokeSelectedTrailersChanged()
    {
        SelectedTrailersChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Method <c>SetSelectedTrailers</c>
    /// </summary>
    public void SetSelectedTrailers(List<long> selection)
    {
        _selectedAssets.SelectedTrailers = selection; // Update Trailers selected
        // The whole object is written, so the vehicle id and sort types stored alongside are
        // overwritten with whatever the cached object currently holds.
        _preferences.SetLocalStorage("SelectedAsset", _selectedAssets);

        _logger.LogDebug("Trailers selected: {ids}", string.Join(",", _selectedAssets.SelectedTrailers));

        // The event is raised after the write, so subscribers that call the getters read the new
        // trailer list from preferences.
        InvokeSelectedTrailersChanged();
    }

    /// <summary>
    /// Method <c>SetSelectedTrailerSortType</c>
    /// </summary>
    public void SetSelectedTrailerSortType(AssetSortType assetSortType)
    {
        _selectedAssets.SelectedTrailerSortType = (int)assetSortType; // Update Trailer selected SortType
        _preferences.SetLocalStorage("SelectedAsset", _selectedAssets);

        _logger.LogDebug("Trailers sort selected: {id}", _selectedAssets.SelectedTrailerSortType);
    }

    /// <summary>
    /// Method <c>SetSelectedVehicle</c>
    /// </summary>
    public void SetSelectedVehicle(long assetId)
    {
        _selectedAssets.SelectedAssetId = assetId; // Update Vehicle selected
        _preferences.SetLocalStorage("SelectedAsset", _selectedAssets);

        _logger.LogDebug("Vehicle Selected: Id {assetId}", _selectedAssets.SelectedAssetId);

        // Only the vehicle and trailer selections raise events; the two sort-type setters persist
        // and log without notifying anyone.
        SelectedVehicleChanged?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// Method <c>SetSelectedVehicleSortType</c>
    /// </summary>
    public void SetSelectedVehicleSortType(AssetSortType assetSortType)
    {
        _selectedAssets.SelectedAssetSortType = (int)assetSortType; // Update Vehicle selected SortType
        _preferences.SetLocalStorage("SelectedAsset", _selectedAssets);

        _logger.LogDebug("Vehicle sort selected: {id}", _selectedAssets.SelectedAssetSortType);
    }

    /// <summary>
    /// Get the preferences from local storage.
    /// </summary>
    private void GetPreferences()
    {
        // When the key is missing, for example after ClearSelections, a default SelectedAssets
        // replaces the cache instead of keeping the previous selection.
        if (_preferences.ContainsKey("SelectedAsset"))
            _selectedAssets = _preferences.TryGetLocalStorage<SelectedAssets>("SelectedAsset");
        else
        {
            _selectedAssets = new SelectedAssets();
        }
    }
}

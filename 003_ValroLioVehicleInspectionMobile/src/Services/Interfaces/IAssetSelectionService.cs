using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// The vehicle and trailers the driver has picked, and the sort order of each list, kept in preferences.
/// </summary>
public interface IAssetSelectionService
{
    event SelectedTrailersChangedAsync<EventArgs> SelectedTrailersChanged;
    event SelectedAssetChangedAsync<EventArgs> SelectedVehicleChanged;

    void ClearSelections();
    void ClearSubscriptions();
    List<long> GetSelectedTrailers();
    Task<List<TrailerModel>> GetSelectedTrailersAsync();
    AssetSortType GetSelectedTrailerSortType();
    Task<VehicleModel> GetSelectedVehicleAsync();
    long GetSelectedVehicleId();
    AssetSortType GetSelectedVehicleSortType();
    void InvokeSelectedTrailersChanged();
    void SetSelectedTrailers(List<long> selection);
    void SetSelectedTrailerSortType(AssetSortType assetSortType);
    void SetSelectedVehicle(long assetId);
    void SetSelectedVehicleSortType(AssetSortType assetSortType);
}

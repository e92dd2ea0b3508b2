using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

/// <summary>
/// Vehicle lookups and saves use the local store; listing and single fetches go through the network
/// requests.
/// </summary>
internal class VehicleService : IVehicleService
{
    private readonly IApplicationStore _store;
    private readonly IVehicleRequests _requests;

    public VehicleService(IVehicleRequests requests, IApplicationStore store)
    {
        _requests = requests;
        _store = store;
    }

    /// <inheritdoc />
    public bool VehiclesRetrievedFromApi { get; set; }

    /// <inheritdoc />
    public async Task<VehicleModel> GetVehicleByAssetId(long assetId)
        => VehicleConverter.ToUIModel(await _store.Vehicles.SelectVehicleByIdAsync(assetId));

    /// <inheritdoc />
    public async Task<VehicleModel> GetVehicleByDescription(string description)
        => VehicleConverter.ToUIModel(await _store.Vehicles.SelectVehicleByDescriptionAsync(description));

    /// <inheritdoc />
    public void GetVehicles(long orgId, long? siteId, Func<List<VehicleModel>, Task> refresh, Action onCompleted = default)
    {
        _requests.GetVehicles(orgId, async (vehicles) =>
        {
            // Unlike trailers, locally created vehicles are read from the store for this
            // organisation, not taken from the received list, so they appear even when the server
            // never knew them.
            var unmanagedVehicles =(await _store.Vehicles.SelectByOrganisationAsync(orgId))
                .Where(v => v.IsLocallyCreated).Select(v => VehicleConverter.ToUIModel(v)).ToList();

            // A null siteId keeps the received list as is; otherwise only vehicles at that site
            // are kept.
            var managedVehicles = siteId == null ? vehicles : vehicles.Where(v => v.SiteId == siteId.Value).ToList();

            // GroupBy keeps the first of each AssetId, so a stored local vehicle wins over a
            // received one with the same id.
            var dataToReturn = unmanagedVehicles.Concat(managedVehicles)
                .GroupBy(t => t.AssetId)
                .Select(t => t.First())
                .ToList();

            await refresh(dataToReturn);
        }, onCompleted);
    }

    /// <inheritdoc />
    public void GetVehicleById(long orgId, long assetId, Func<VehicleModel, Task> refresh, Action onCompleted = default, bool isLocallyCreated = false)
    {
        // This method sets forceRefresh to true to override the default behavior of this method,
        // which is to _only_ contact the server record is not in the database. We need to set forceRefresh
        // to true to make sure the data is up to date after we submit an open issue.
        _requests.GetVehicleById(orgId, assetId, async (VehicleModel vehicle) =>
        {
            // The flag comes from the caller, because the received model does not carry it; a null
            // vehicle is still passed to refresh.
            if (vehicle != null)
                vehicle.IsLocallyCreated = isLocallyCreated;
            await refresh(vehicle);
        }, onCompleted, forceRefresh: true);
    }

    /// <inheritdoc />
    public async Task SaveVehicle(VehicleModel vehicle)
        => await _store.Vehicles.SaveAsync(VehicleConverter.ToDataStoreModel(vehicle));

    /// <inheritdoc />
    public async Task<(VehicleModel Vehicle, bool AlreadyExists)> CreateUnmanagedVehicle(string description, long orgId, long assetId = 0)
    {
        // Trimmed once so the lookup, the saved Description and the reread match.
        string vehicleDescription = description.Trim();

        // Check for the existing vehicle.
        VehicleModel vehicle = await GetVehicleByDescription(vehicleDescription);
        // An existing vehicle with this description is returned as is, with AlreadyExists true.
        if (vehicle is not null)
            return (vehicle, true);

        // No vehicle exists. Create one.
        vehicle = new()
        {
            OrganisationId = orgId,
            AssetImageUrl = "asset_vehicle.png",
            Description = vehicleDescription,
            LastUsed = DateTime.UtcNow,
            IsLocallyCreated = true,
            AssetId=assetId
        };

        // Save the vehicle to the store.
        await SaveVehicle(vehicle);

        // Retrieve the vehicle we just saved to the store.
        vehicle = await GetVehicleByDescription(vehicleDescription);

        // Return the vehicle.
        return (vehicle, false);
    }
}

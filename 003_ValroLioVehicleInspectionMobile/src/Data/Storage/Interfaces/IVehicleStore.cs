/*
 * Contract for vehicles, exposed as IApplicationStore.Vehicles. It is like the trailer store
 * without the unscoped and multi-id reads, and its list save adds an isLocallyCreated flag.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface IVehicleStore
{
    Task<long> SaveAsync(VehicleData data);
    Task<long> SaveAsync(List<VehicleData> data, bool updateLastSync = false, bool isLocallyCreated = false);
    Task<List<VehicleData>> SelectByOrganisationAsync(long orgId);
    Task<VehicleData?> SelectVehicleByIdAsync(long assetId);
    Task<VehicleData?> SelectVehicleByDescriptionAsync(string description);
    Task RemoveUnlinkedVehicles(List<VehicleData> data);
    Task ClearData();
}

/*
 * Contract for trailers, exposed as IApplicationStore.Trailers. Trailers can be read all at once,
 * by a list of ids, by organisation, by asset id or by description.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface ITrailerStore
{
    Task<List<TrailerData>> GetSelectedTrailersAsync(List<long> trailers);
    Task<List<TrailerData>> GetTrailersAsync();
    Task<long> SaveAsync(TrailerData data);
    Task<long> SaveAsync(List<TrailerData> data, bool updateLastSync = false);
    Task<List<TrailerData>> SelectByOrganisationAsync(long orgId);
    Task<TrailerData?> SelectTrailerByIdAsync(long assetId);
    Task<TrailerData?> SelectTrailerByDescriptionAsync(string description);
    Task RemoveUnlinkedTrailers(List<TrailerData> data);
    Task ClearData();
}

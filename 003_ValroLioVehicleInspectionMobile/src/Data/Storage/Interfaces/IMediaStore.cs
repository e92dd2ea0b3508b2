/*
 * Contract for stored media records, exposed as IApplicationStore.Media. Records are read by
 * owning entity id, file name or id, and deleted by file path.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface IMediaStore
{
    Task<long> DeleteAsync(string filePath);
    Task<long> InsertAsync(MediaBaseData data);
    Task<long> InsertAsync(MediaData data);
    Task<long> SaveAsync(MediaData data);
    Task<long> SaveAsync(List<MediaData> data);
    Task<List<MediaData>> SelectByEntityAsync(long entityId);
    Task<MediaData?> SelectByFilenameAsync(string fileName);
    Task<MediaData?> SelectByIdAsync(long id);
    Task<bool> UpdateAsync(MediaData data);
    Task ClearData();
}

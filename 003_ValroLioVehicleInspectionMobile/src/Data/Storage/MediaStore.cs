/*
 * Reads and writes MediaData rows in the shared IDataStore, finding them by entity id, file name,
 * file path or row id. Each call is logged, and the store's result is returned unchanged. Saves
 * use insert-or-replace, while the InsertAsync overloads add one new row of either MediaBaseData
 * or MediaData.
 */
using System.Linq.Expressions;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

public class MediaStore : IMediaStore
{
    private readonly ILogger<MediaStore> _logger;
    private readonly IDataStore _store;

    public MediaStore(ILogger<MediaStore> logger, IDataStore store)
    {
        _logger = logger;
        _store = store;
    }

    public async Task<long> DeleteAsync(string filePath)
    {
        _logger.LogDebug("Deleting media {path}", filePath);
        // Removes every MediaData row whose FilePath matches exactly, not just the first.
        var results = await _store.DeleteAsync<MediaData>(x => x.FilePath == filePath);
        return results;
    }

    public async Task<long> InsertAsync(MediaBaseData data)
    {
        _logger.LogDebug("Inserting media {id}", data.EntityId);
        // Takes the base media type, so a row can be stored without going through the MediaData
        // overload below.
        var results = await _store.InsertSingleAsync(data);
        return results;
    }

    public async Task<long> InsertAsync(MediaData data)
    {
        _logger.LogDebug("Inserting media {id}", data.EntityId);
        var results = await _store.InsertSingleAsync(data);
        return results;
    }

    public async Task<long> SaveAsync(MediaData data)
    {
        _logger.LogDebug("Inserting media {id}", data.EntityId);
        var results = await _store.InsertOrReplaceAsync(data);
        return results;
    }

    public async Task<long> SaveAsync(List<MediaData> data)
    {
        _logger.LogDebug("Inserting media {id}", data.Count);
        // Writes the whole list by insert-or-replace. The logged value is the list length.
        var results = await _store.InsertOrReplaceAsync(data);
        return results;
    }

    public async Task<List<MediaData>> SelectByEntityAsync(long entityId)
    {
        _logger.LogDebug("Selecting media for entity {id}", entityId);
        // Returns every media row tied to the given entity id.
        var results = await _store.SelectAsync<MediaData>(x => x.EntityId == entityId);
        return results;
    }

    public async Task<MediaData?> SelectByFilenameAsync(string fileName)
    {
        _logger.LogDebug("Selecting media by file {file}", fileName);
        // Looks the file name up through SelectSingleAsync and returns a single nullable row
        // rather than a list.
        var results = await _store.SelectSingleAsync<MediaData>(x => x.FileName == fileName);
        return results;
    }

    public async Task<MediaData?> SelectByIdAsync(long id)
    {
        _logger.LogDebug("Selecting media by id {id}", id);
        var results = await _store.SelectSingleAsync<MediaData>(x => x.Id == id);
        return results;
    }

    public async Task<bool> UpdateAsync(MediaData data)
    {
        _logger.LogDebug("Updating media {id}", data.Id);
        return await _store.UpdateAsync(data);
    }

    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL MediaData");
        // Clears MediaData rows only.
        await _store.DeleteAllAsync<MediaData>();
    }
}

/*
 * Implements the sync cache queries and updates on top of the generic IDataStore, expressing each
 * one as a predicate over SyncCache records and logging the request first. A record is pending
 * while Synced is false, and it is ready to send when InProgress is also false.
 */
using LiteDB;
using ValroLio.Mobile.Data.Interfaces;
using Microsoft.Extensions.Logging;

namespace ValroLio.Mobile.Data.LiteDB.Synchronization;

/// <inheritdoc />
public class LiteSyncStore : ISyncStore<SyncCache>
{
    private readonly ILogger<LiteSyncStore> _logger;
    private readonly IDataStore _store;

    public LiteSyncStore(ILogger<LiteSyncStore> logger, IDataStore store)
    {
        _logger = logger;
        _store = store;
    }

    /// <inheritdoc />
    public async Task<long> InsertAsync(SyncCache data)
    {
        _logger.LogDebug("Inserting sync record {@data}", data);
        return await _store.InsertSingleAsync(data);
    }


    /// <inheritdoc />
    public async Task<int> ResetInProgressAsync()
    {
        _logger.LogDebug("Resetting all in progress sync record(s)");
        // Each in-progress record is rebuilt with every field copied except InProgress, which
        // becomes false, and the store's updated count is returned. A field later added to
        // SyncCache must also be copied here, or it would fall back to its default.
        return await _store.UpdateManyAsync<SyncCache>(record => new SyncCache()
                                                                         {
                                                                             SyncId = record.SyncId,
                                                                             DateAdded = record.DateAdded,
                                                                             InProgress = false,
                                                                             LastStatus = record.LastStatus,
                                                                             Priority = record.Priority,
                                                                             DateSynced = record.DateSynced,
                                                                             Source = record.Source,
                                                                             Retry = record.Retry,
                                                                             RecordId = record.RecordId,
                                                                             Synced = record.Synced
                                                                         },
                                                                 x => x.InProgress);
    }

    /// <inheritdoc />
    public async Task<SyncCache> SelectByIdAsync(long id)
    {
        _logger.LogDebug("Selecting syncCache for {id}", id);
        // SyncId is the document id, marked with BsonId.
        return await _store.SelectSingleAsync<SyncCache>(x => x.SyncId == id);
    }

    /// <inheritdoc />
    public async Task<SyncCache> SelectByRecordIdAsync(string source, long recordId)
    {
        _logger.LogDebug("Selecting {source} syncCache for record {id}", source, recordId);
        return await _store.SelectSingleAsync<SyncCache>(x => x.Source == source && x.RecordId == recordId);
    }
    
    /// <inheritdoc />
    public async Task<Dictionary<long, bool>> SelectByRecordIdsAsync(string category, List<long> recordIds)
    {
        // ToString is called on category, so category must not be null. Example: for ids [1, 2],
        // with one synced and one unsynced row for 1 and no row for 2, the result is {1: false}.
        _logger.LogDebug("Selecting {source} syncCache for {count} record id(s)", category.ToString(), recordIds.Count);
        // Records for one source whose RecordId is in the list. A RecordId stored twice for the
        // same source counts as synced only when all of its rows are synced.
        return (await _store.SelectAsync<SyncCache>(x => x.Source == category.ToString() &&
                                                                                  recordIds.Contains(x.RecordId)))
            .GroupBy(x => x.RecordId)
            .ToDictionary(g => g.Key, g => g.All(x => x.Synced));
    }

    /// <inheritdoc />
    public async Task<List<SyncCache>> SelectBySyncedAsync(bool synced = false)
    {
        _logger.LogDebug("Selecting syncCache with synced state of {state}", synced);
        // With no argument, this selects unsynced records.
        return await _store.SelectAsync<SyncCache>(x => x.Synced == synced);
    }

    /// <inheritdoc />
    public async Task<SyncCache> SelectNotSyncedByRecordIdAsync(string source, long recordId)
    {
        _logger.LogDebug("Selecting {source} syncCache for record {id} not synced", source, recordId);
        // The !Synced condition means a record already marked synced is never returned, so Success
        // and Fail by record id act only on open entries.
        return await _store.SelectSingleAsync<SyncCache>(x => x.Source == source &&
                                                              x.RecordId == recordId &&
                                                              !x.Synced);
    }

    /// <inheritdoc />
    public async Task<List<SyncCache>> SelectReadyToSyncAsync()
    {
        _logger.LogDebug("Selecting syncCache ready to be synced");
        // Failed records keep Synced false and have InProgress cleared, so they come back here for
        // another attempt.
        return await _store.SelectAsync<SyncCache>(x => !x.Synced && !x.InProgress);
    }

    /// <inheritdoc />
    public async Task<bool> UpdateAsync(SyncCache data)
    {
        _logger.LogDebug("Updating sync record {@data}", data);
        return await _store.UpdateAsync(data);
    }
}

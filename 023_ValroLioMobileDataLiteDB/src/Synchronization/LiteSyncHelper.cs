/*
 * Moves sync cache records through their lifecycle. Queue inserts a pending record with a priority
 * taken from the mapper, InProgress marks records as being sent, and Success or Fail closes an
 * attempt. Each public overload first looks the record up through the store and then hands it to a
 * private overload that does the update. Status queries read the Synced flag and treat a missing
 * record as not synced. Success and TriggerSync notify other parts of the app through the default
 * WeakReferenceMessenger.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.Synchronization;
using Microsoft.Extensions.Logging;

namespace ValroLio.Mobile.Data.LiteDB.Synchronization;

/// <inheritdoc />
internal class LiteSyncHelper : ISyncHelper
{
    private readonly ILogger<LiteSyncHelper> _logger;
    private readonly ISyncMapper _mapper;
    private readonly ISyncStore<SyncCache> _store;

    public LiteSyncHelper(ILogger<LiteSyncHelper> logger, ISyncMapper mapper, ISyncStore<SyncCache> store)
    {
        _logger = logger;
        _mapper = mapper;
        _store = store;
    }

    /// <inheritdoc />
    public async Task<bool> Fail(long id, string status)
    {
        var syncRecord = await _store.SelectByIdAsync(id);
        return await Fail(syncRecord, status);
    }

    /// <inheritdoc />
    public async Task<bool> Fail(string source, long recordId, string status)
    {
        // Only an unsynced record for this source and id can be failed. If there is none, the
        // private overload returns false.
        var syncRecord = await _store.SelectNotSyncedByRecordIdAsync(source, recordId);
        return await Fail(syncRecord, status);
    }

    /// <inheritdoc />
    public async Task<bool> HasSynced(long Id)
    {
        // A missing record becomes a default SyncCache, whose Synced is false, so unknown ids read
        // as not synced.
        var syncRecord = await _store.SelectByIdAsync(Id) ?? new SyncCache();
        _logger.LogDebug("Returning sync status: {@record}", syncRecord);
        return syncRecord.Synced;
    }

    /// <inheritdoc />
    public async Task<bool> HasSynced(string source, long recordId)
    {
        var syncRecord = await _store.SelectByRecordIdAsync(source, recordId) ?? new SyncCache();
        _logger.LogDebug("Returning sync status: {@record}", syncRecord);
        return syncRecord.Synced;
    }

    /// <inheritdoc />
    public async Task<Dictionary<long, bool>> HasSynced(string source, List<long> recordIds)
    {
        // Ids with no stored record are absent from the result rather than mapped to false.
        Dictionary<long, bool> syncRecord = await _store.SelectByRecordIdsAsync(source, recordIds) ?? new Dictionary<long, bool>();
        _logger.LogDebug("Returning sync status: {@record}", syncRecord);
        return syncRecord;
    }

    /// <inheritdoc />
    public async Task<bool> InProgress(List<ISyncCache> items)
    {
        // A null or empty list returns false, because success becomes true only after an update.
        var success = false;
        if (items == null)
        {
            return success;
        }
        
        // Each item must be a SyncCache at runtime, or the cast in the foreach throws
        // InvalidCastException.
        foreach (SyncCache item in items)
        {
            item.DateSynced = null;
            item.InProgress = true;
            item.LastStatus = null;

            success = await _store.UpdateAsync(item);
            if (!success)
            {
                // Stops at the first failed update and returns false. Items already updated stay
                // marked in progress.
                break;
            }

            _logger.LogDebug("Sync in progress: {@record}", item);
        }

        return success;
    }

    /// <inheritdoc />
    public async Task<bool> InProgress(string source, long recordId)
    {
        // A null source is searched as an empty string.
        var cache = await _store.SelectNotSyncedByRecordIdAsync(source ?? "", recordId);
        if (cache == null)
        {
            return false;
        }

        cache.DateSynced = null;
        cache.InProgress = true;
        cache.LastStatus = null;
        var success = await _store.UpdateAsync(cache);
        _logger.LogDebug("Sync in progress: {@record}", cache);

        return success;
    }

    /// <inheritdoc />
    public async Task<long> Queue(string source, long recordId)
    {
        int priority = _mapper.PriorityBySource(source);
        // A priority of 0 means the mapper knows no such source, so the record is rejected instead
        // of queued.
        if (priority == 0)
        {
            throw new InvalidDataException($"No synchronization map found for {source}");
        }
        
        var cache = new SyncCache
                {
                    Source = source,
                    RecordId = recordId,
                    DateAdded = DateTime.UtcNow,
                    Priority = priority
                };

        // Returns whatever the store's single insert returns for the new record.
        var insertCount = await _store.InsertAsync(cache);
        _logger.LogDebug("Queued for sync: {@record}", cache);

        return insertCount;
    }

    /// <inheritdoc />
    public async Task<bool> Success(long Id)
    {
        var syncRecord = await _store.SelectByIdAsync(Id);
        return await Success(syncRecord);
    }

    /// <inheritdoc />
    public async Task<bool> Success(string source, long recordId)
    {
        var syncRecord = await _store.SelectNotSyncedByRecordIdAsync(source ?? "", recordId);
        return await Success(syncRecord);
    }

    /// <inheritdoc />
    public void TriggerSync(List<long> recordIds = null, bool retry = false)
    {
        // Receivers of SyncTriggerMessage get recordIds and retry unchanged, with the first
        // argument always true.
        WeakReferenceMessenger.Default.Send(new SyncTriggerMessage(true, recordIds, retry));
    }

    private async Task<bool> Fail(SyncCache cache, string status)
    {
        if (cache == null)
        {
            return false;
        }

        // DateSynced records the attempt time even on failure, Synced stays false and Retry counts
        // failed attempts. Because InProgress is cleared, SelectReadyToSyncAsync returns the
        // record again.
        cache.DateSynced = DateTime.UtcNow;
        cache.InProgress = false;
        cache.LastStatus = status;
        cache.Retry += 1;
        var success = await _store.UpdateAsync(cache);

        _logger.LogDebug("Last sync attempt failed: {@record}", cache);
        return success;
    }

    private async Task<bool> Success(SyncCache cache)
    {
        if (cache == null)
        {
            return false;
        }

        cache.DateSynced = DateTime.UtcNow;
        cache.InProgress = false;
        cache.Synced = true;
        cache.LastStatus = null;
        var success = await _store.UpdateAsync(cache);

        _logger.LogDebug("Sync succeeded: {@record}", cache);
        // The success message is sent after the update whether or not the update reported success.
        WeakReferenceMessenger.Default.Send(new SyncStatusMessage(new SyncStatusSuccess()
                                                                  {
                                                                      RecordId = cache.RecordId,
                                                                      Source = cache.Source
                                                                  }));

        return success;
    }
}

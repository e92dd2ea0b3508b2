/*
 * Remembers integer ids for a fixed number of seconds so callers can tell whether an id was seen
 * recently. Each id maps to an absolute expiration, which is the current EpochTimestamp value plus
 * the stored duration, kept in one concurrent dictionary. A one-shot timer runs a sweep that drops
 * entries whose expiration has passed and then re-arms itself, so sweeps never overlap. Lookups do
 * not check expiration, so an expired id counts as present until a sweep removes it.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;

namespace TalsaTix.Core.Caching;

public sealed class DuplicateCacheSlim : IDisposable
{
    private static readonly EpochTimestamp EpochTimestamp = EpochTimestamp.Create();

    private readonly Timer _flushTimer;
    private readonly TimeSpan _timerInterval;
    /// <summary>
    /// Whole seconds; the cast truncates, so 90.9 seconds is stored as 90.
    /// </summary>
    private readonly int _durationToStore;
    private bool _disposed;

    public int Count => _previous.Count;

    private readonly ConcurrentDictionary<int, int> _previous = new();

    /*
        durationToStore   = How long you want to remember an item. Default is 30 minutes.
        cleanupInterval   = How often to clean expired items. Default is 5 seconds.
    */
    public DuplicateCacheSlim(TimeSpan? durationToStore, TimeSpan? cleanupInterval = null)
    {
        durationToStore ??= TimeSpan.FromMinutes(30);
        _durationToStore = (int)durationToStore.Value.TotalSeconds;
        _timerInterval = cleanupInterval ?? TimeSpan.FromSeconds(5);

        // The infinite period makes the timer fire once; ClearExpiredItems re-arms it after each
        // sweep.
        _flushTimer = NonCapturingTimer.Create(RemoveOldEntries, null, _timerInterval, Timeout.InfiniteTimeSpan);
    }

    /*
        uniqueId = Message id, client input sequence number or whatever id you want to remember.
    */
    public bool Exists(int uniqueId)
    {
        return _previous.ContainsKey(uniqueId);
    }

    public bool IsDuplicate(int uniqueId)
    {
        // TryAdd fails when the id is already stored, which marks a duplicate; the AddOrUpdate
        // that follows pushes its expiration forward either way, so an id that keeps repeating
        // keeps sliding its expiry.
        var result = !_previous.TryAdd(uniqueId, GetAbsoluteExpiration());
        _previous.AddOrUpdate(uniqueId, GetAbsoluteExpiration());
        return result;
    }

    public DuplicateContextSlim GetContext(int uniqueId)
    {
        // Presence is captured at this moment; the callback re-stores the id with a fresh
        // expiration whenever the context invokes it.
        return new DuplicateContextSlim(uniqueId, _previous.ContainsKey(uniqueId), id => { _previous.AddOrUpdate(id, GetAbsoluteExpiration()); });
    }

    public void Add(int uniqueId)
    {
        _previous.AddOrUpdate(uniqueId, GetAbsoluteExpiration());
    }

    public void Remove(int uniqueId)
    {
        _previous.TryRemove(uniqueId);
    }

    public void Clear()
    {
        _previous.Clear();
    }

    public void ClearExpired()
    {
        ClearExpiredItems();
    }

    ~DuplicateCacheSlim()
    {
        Dispose(false);
    }

    private void Dispose(bool disposing)
    {
        if (!_disposed && disposing)
        {
            _disposed = true;
            _flushTimer.Change(-1, -1);
            _previous.Clear();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private int GetAbsoluteExpiration()
    {
        return EpochTimestamp.Timestamp + _durationToStore;
    }

    private void RemoveOldEntries(object state)
    {
        ClearExpiredItems();
    }

    private void ClearExpiredItems()
    {
        // Stops the timer while sweeping, manual ClearExpired calls included, and restarts a full
        // interval at the end.
        _flushTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        if (_previous.IsEmpty == false)
        {
            foreach (var pair in _previous)
            {
                // An id stored at timestamp 1000 with a duration of 1800 holds 2800, and it is
                // removed only once the timestamp reaches 2801.
                if (pair.Value < EpochTimestamp.Timestamp)
                {
                    _previous.TryRemove(pair.Key);
                }
            }
        }
        _flushTimer.Change(_timerInterval, Timeout.InfiniteTimeSpan);
    }
}

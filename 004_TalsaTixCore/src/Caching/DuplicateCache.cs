/*
 * Detects repeated message ids by keeping each id with an expiry time, in seconds from a shared
 * epoch timestamp, for a set window. IsDuplicate, Add and the GetContext callback each write that
 * expiry for an id. A one-shot timer runs ClearExpiredItems, which drops entries whose expiry has
 * passed and then re-arms the timer. An optional inner cache is asked only about ids that are new
 * here.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TalsaTix.Core.Caching;

public sealed class DuplicateCache : IDuplicateCache
{
    private static readonly EpochTimestamp EpochTimestamp = EpochTimestamp.Create();

    private readonly IDuplicateCache? _duplicateCache;

    /// <summary>
    /// Dictonary that contains the message that have been pre-processed. This list is here to prevent the double processing of messages.
    /// Contains the unique id, and the remove after timestamp.
    /// </summary>
    private readonly ConcurrentDictionary<long, int> _previous = new ConcurrentDictionary<long, int>();

    /// <summary>
    /// Holds the number of seconds an entry is kept before it expires.
    /// </summary>
    private readonly int _durationToStore;

    private readonly Timer _flushTimer;

    private readonly TimeSpan _timerInterval;


    private bool _disposed;

    public int Count
    {
        get { return _previous.Count; }
    }




    public DuplicateCache(TimeSpan? durationToStore, TimeSpan? cleanupInterval = null)
    {
        durationToStore ??= TimeSpan.FromMinutes(30);
        // The default of 30 minutes becomes 1800 seconds; any fraction of a second is cut off by
        // the cast.
        _durationToStore = (int)durationToStore.Value.TotalSeconds;

        _timerInterval = cleanupInterval ?? TimeSpan.FromSeconds(5);
        // An infinite period makes the timer fire once; ClearExpiredItems starts it again after
        // each sweep.
        _flushTimer = NonCapturingTimer.Create(RemoveOldEntries, null, _timerInterval, Timeout.InfiniteTimeSpan);
    }

    public DuplicateCache(IDuplicateCache duplicateCache, TimeSpan? durationToStore, TimeSpan? cleanupInterval = null)
        : this(durationToStore, cleanupInterval)
    {
        _duplicateCache = duplicateCache;
    }

    public bool Exists(long uniqueId)
    {
        return _previous.ContainsKey(uniqueId);
    }


    public bool IsDuplicate(long uniqueId)
    {
        // TryAdd fails only when the id is already present, so isset is true for a repeat.
        bool isset = !_previous.TryAdd(uniqueId, GetAbsoluteExpiration());

        // Also runs for repeats, so an id that keeps arriving has its window moved forward each
        // time.
        _previous.AddOrUpdate(uniqueId, GetAbsoluteExpiration());

        if (!isset && _duplicateCache != null)
        {
            isset = _duplicateCache.IsDuplicate(uniqueId);
        }

        return isset;
    }

    public DuplicateContext GetContext(long uniqueId)
    {
        // Whether the id exists is read when the context is created; the callback writes the
        // expiry only when the context invokes it.
        return new DuplicateContext(uniqueId, _previous.ContainsKey(uniqueId), id =>
        {
            _previous.AddOrUpdate(id, GetAbsoluteExpiration());
        });
    }

    public void Add(long uniqueId)
    {
        _previous.AddOrUpdate(uniqueId, GetAbsoluteExpiration());
    }

    public void Remove(int uniqueId)
    {
        _previous.TryRemove(uniqueId);
    }

    public void Clear()
    {
        ClearExpiredItems();
    }

    ~DuplicateCache()
    {
        // Passing false only sets the flag, so the finalizer leaves the timer and dictionary
        // alone.
        Dispose(false);
    }

    private void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                // stop the flush timer before clear
                _flushTimer.Change(-1, -1);

                _previous.Clear();
            }

            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }



    private void RemoveOldEntries(object? state)
    {
        ClearExpiredItems();
    }

    private int GetAbsoluteExpiration()
    {
        // With a timestamp of 1000 and 1800 seconds stored, this gives 2800, and the entry stays
        // until the timestamp passes 2800.
        return EpochTimestamp.Timestamp + _durationToStore;
    }

    private void ClearExpiredItems()
    {
        // Stopping the timer first keeps a new callback from starting while this sweep runs.
        _flushTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        if (!_previous.IsEmpty)
        {
            foreach (var pair in _previous)
            {
                if (pair.Value < EpochTimestamp.Timestamp)
                {
                    _previous.TryRemove(pair.Key);
                }
            }
        }

        _flushTimer.Change(_timerInterval, Timeout.InfiniteTimeSpan);
    }

}

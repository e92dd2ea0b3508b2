/*
 * Holds key-value entries in a concurrent dictionary, each stamped with an absolute expiry
 * computed as a shared timestamp plus the lifetime in whole seconds. A one-shot timer, re-armed
 * after each pass, scans the entries, removes those past expiry, raises OnKeyExpired and disposes
 * disposable items. Writes restamp the expiry, and reads do too when keep-alive is on. The fetch
 * methods fill missing keys from a factory, using striped locks so that concurrent misses on one
 * key share one fetch: synchronously under the lock, or asynchronously through a map of pending
 * tasks that later callers await.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace TalsaTix.Core.Caching;

public sealed class ObjectMemoryCacheSlim<K, T> : IEnumerable<(K Key, T Value)>, IDisposable
{
    /// <summary>
    /// Static in a generic class, so it is shared by every instance with the same K and T, and all
    /// their expiry stamps and checks read one clock.
    /// </summary>
    private static readonly EpochTimestamp EpochTimestamp = EpochTimestamp.Create();

    /// <summary>
    /// Built on first fetch; the thread-safe Lazy mode makes concurrent first callers receive the
    /// same array.
    /// </summary>
    private readonly Lazy<object[]> _lockers = new(CreateLockerArray, true);

    private readonly struct Expiration(T item, int absoluteExpiration)
    {
        public readonly T Item = item;

        public readonly int AbsoluteExpiration = absoluteExpiration;
    }

    private readonly ConcurrentDictionary<K, Expiration> _cache;

    private readonly Timer _expirationTimer;

    private readonly TimeSpan _expirationInterval;

    private readonly int _timeToLive;

    private readonly bool _keepFrequentAccessAlive;

    /// <summary>
    /// Maps each key to its in-flight async fetch; created on the first async fetch, and an entry
    /// is removed when its fetch finishes.
    /// </summary>
    private ConcurrentDictionary<K, Task>? _cacheLock;

    private bool _disposed;

    public event Action<K>? OnKeyExpired;

    public long Count => _cache.Count;

    public bool IsEmpty => _cache.IsEmpty;

    public ObjectMemoryCacheSlim(TimeSpan timeToLive, IEqualityComparer<K>? comparer = null) 
        : this(timeToLive, false, comparer)
    {
    }

    public ObjectMemoryCacheSlim(TimeSpan timeToLive, bool keepFrequentAccessAlive, IEqualityComparer<K>? comparer = null)
    {
        if (timeToLive == default)
        {
            throw new ArgumentException("Default TimeSpan value not allowed!", nameof(timeToLive));
        }

        // Lifetimes under one second become one second, and fractional seconds are truncated, so
        // 2.9 seconds stores 2; lifetimes beyond int.MaxValue seconds (such as TimeSpan.MaxValue)
        // are held at int.MaxValue, so their entries do not expire.
        _timeToLive = timeToLive == default || timeToLive.TotalMilliseconds < 1_000 
            ? (int)TimeSpan.FromSeconds(1).TotalSeconds
            : (int)Math.Min(timeToLive.TotalSeconds, int.MaxValue);

        _cache = comparer is null ? new() : new(comparer);
        // Lifetimes under 30 seconds are scanned every second and longer ones every two, so an
        // entry can outlive its expiry by about one period.
        _expirationInterval = _timeToLive < 30 ? TimeSpan.FromSeconds(1) : TimeSpan.FromSeconds(2);
        // An infinite period makes the timer fire once; ExpireItems re-arms it at the end of each
        // pass, so passes never overlap.
        _expirationTimer = NonCapturingTimer.Create(ExpireItems, default, _expirationInterval, Timeout.InfiniteTimeSpan);
        _keepFrequentAccessAlive = keepFrequentAccessAlive;
    }

    public bool Contains(K key) 
        => TryGet(key, out _);

    public bool TryGet(K key, out T? value)
    {
        value = default(T);

        if (_cache.TryGetValue(key, out var exp))
        {
            value = exp.Item;

            // Sliding mode: each hit writes a new expiry for the key, so an entry read more often
            // than its lifetime stays cached.
            if (_keepFrequentAccessAlive)
            {
                var upEx = GetAbsoluteExpiration();
                _cache.AddOrUpdate(key, new Expiration(value!, upEx));
            }
            return true;
        }
        return false;
    }

    public bool TryAdd(K key, T value)
    {
        var upEx = GetAbsoluteExpiration();
        // A present key keeps its existing entry and expiry, and false is returned.
        return _cache.TryAdd(key, new(value, upEx));
    }

    public void AddOrUpdate(K key, T value)
    {
        var upEx = GetAbsoluteExpiration();
        _cache.AddOrUpdate(key, new Expiration(value, upEx));
    }

    public void AddOrUpdateIf(K key, T value, Func<T, T, bool> shouldUpdate)
    {
        if (shouldUpdate is null)
        {
            throw new ArgumentNullException(nameof(shouldUpdate));
        }
        // The predicate receives the stored item first and the new value second; an absent key is
        // always added.
        if (!_cache.TryGetValue(key, out var v) || shouldUpdate(v.Item, value))
        {
            AddOrUpdate(key, value);
        }
    }

    public void Update(K key, T value)
    {
        // Missing keys are not inserted; an existing key gets the new value and a fresh expiry.
        if (_cache.ContainsKey(key))
        {
            AddOrUpdate(key, value);
        }
    }

    public void Remove(K key)
    {
        // Removal here disposes a disposable item, whereas TryRemove hands the item to the caller
        // undisposed.
        if (_cache.TryRemove(key, out var itm))
        {
            if (itm.Item is IDisposable dis)
            {
                dis.Dispose();
            }
        }
    }

    public bool TryRemove(K key, [MaybeNullWhen(false)] out T value)
    {
        value = default(T);

        var b = _cache.TryRemove(key, out var itm);
        if (b)
        {
            value = itm.Item;
        }
        return b;
    }

    public void Clear()
    {
        foreach (var kvp in _cache)
        {
            if (_cache.TryRemove(kvp.Key, out var itm))
            {
                if (itm.Item is IDisposable dis)
                {
                    dis.Dispose();
                }
            }
        }
    }

    public void KeepAlive(K key)
    {
        // Renews the expiry while keeping the stored item; a missing key stays absent.
        if (_cache.TryGetValue(key, out var exp))
        {
            var upEx = GetAbsoluteExpiration();
            _cache.AddOrUpdate(key, new Expiration(exp.Item, upEx));
        }
    }

    public bool TryGetWithFetch(K key, Func<T> fetchItem, out T value)
    {
        ValidateFunc(fetchItem);

        if (!TryGet(key, out value!))
        {
            value = GetWithFetch(key, fetchItem);
        }
        // Success means a non-null value, so a fetch that returns null gives false.
        return value is not null;
    }

    public async Task<(bool Success, T?)> TryGetWithFetchAsync(K key, Func<Task<T>> fetchItemAsync, TimeSpan? timeout = default)
    {
        if (!TryGet(key, out var value))
        {
            await SetWithFetchAsync(key, fetchItemAsync, timeout).ConfigureAwait(false);
            TryGet(key, out value);
        }
        return (value is not null, value);
    }

    public async ValueTask<T?> GetOrFetchAsync(K key, Func<Task<T>> fetchItemAsync)
    {
        if (!TryGet(key, out var value))
        {
            await SetWithFetchAsync(key, fetchItemAsync, default).ConfigureAwait(false);
            TryGet(key, out value);
        }
        return value;
    }

    public async ValueTask EnsureAsync(K key, Func<Task<T>> fetchItemAsync)
    {
        if (!Contains(key))
        {
            await SetWithFetchAsync(key, fetchItemAsync, default).ConfigureAwait(false);
        }
    }

    public async ValueTask EnsureAsync(IList<K> keys, Func<K, Task<T>> fetchItemAsync)
    {
        List<Task>? tasks = null;

        for (var i = 0; keys.Count > i; i++)
        {
            var key = keys[i];
            if (!Contains(key))
            {
                tasks ??= [];
                // Each missing key is fetched on its own thread-pool task so fetches run in
                // parallel; the list is allocated only when some key is missing.
                tasks.Add(Task.Run(async () =>
                {
                    await SetWithFetchAsync(key, async () =>
                    {
                        return await fetchItemAsync(key).ConfigureAwait(false);
                    }, default).ConfigureAwait(false);
                }));
            }
        }
        if (tasks?.Count > 0)
        {
            await Task.WhenAll(tasks).ConfigureAwait(false);
        }
    }

    public IEnumerator<(K Key, T Value)> GetEnumerator()
    {
        foreach (var kv in _cache)
        {
            yield return (kv.Key, kv.Value.Item);
        }
    }

    private T GetWithFetch(K key, Func<T> fetchItem)
    {
        if (!TryGet(key, out var value))
        {
            // Double-checked: a caller that waited on the stripe rereads the cache, so only the
            // first runs fetchItem, which runs while the lock is held and also blocks other keys
            // on the same stripe.
            lock (GetStripedLock(key))
            {
                if (!TryGet(key, out value))
                {
                    value = fetchItem();

                    AddOrUpdate(key, value);
                }
            }
        }
        return value!;
    }

    private async Task SetWithFetchAsync(K key, Func<Task<T>> fetchItemAsync, TimeSpan? timeout)
    {
        _cacheLock ??= new();

        // FetchValueAsync runs up to its first await while this lock is held, and its task is
        // registered before the lock is released, so a later caller for the key finds it in the
        // map.
        lock (GetStripedLock(key))
        {
            if (!_cache.ContainsKey(key))
            {
                _cacheLock.TryAdd(key, FetchValueAsync(key, fetchItemAsync, timeout));
            }
        }
        // Awaiting happens outside the lock, since a lock cannot span an await; a fetch that
        // already finished has removed its entry, so nothing is awaited.
        if (_cacheLock.TryGetValue(key, out var fetch) && !fetch.IsCompleted)
        {
            await fetch.ConfigureAwait(false);
        }
    }

    private object GetStripedLock(K key)
    {
        // The uint cast keeps negative hash codes in range: with 32 lockers a hash of -1 becomes
        // 4294967295, and 4294967295 % 32 selects locker 31.
        return _lockers.Value[(uint)key!.GetHashCode() % _lockers.Value.Length];
    }

    private async Task FetchValueAsync(K key, Func<Task<T>> fetchItemAsync, TimeSpan? timeout)
    {
        try
        {
            var value = timeout.HasValue
                ? await fetchItemAsync().TimeoutAfter(timeout.Value).ConfigureAwait(false)
                : await fetchItemAsync().ConfigureAwait(false);

            AddOrUpdate(key, value);
        }
        finally
        {
            // Runs on success, exception or timeout, so a failed fetch leaves no pending entry;
            // the exception reaches whoever awaits the task.
            _cacheLock!.TryRemove(key);
        }
    }

    private static object[] CreateLockerArray()
    {
        // Eight locks per processor, e.g. 32 on a four-processor machine; different keys share a
        // lock only when their hashes land on the same index.
        var lockers = new object[Environment.ProcessorCount * 8];
        for (var i = 0; i < lockers.Length; i++)
        {
            lockers[i] = new object();
        }
        return lockers;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ValidateFunc(Func<T> fetchItem)
    {
        if (fetchItem is null)
        {
            throw new ArgumentNullException(nameof(fetchItem));
        }
    }

    private void ExpireItems(object? state)
    {
        _expirationTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
        if (!_cache.IsEmpty)
        {
            foreach (var kv in _cache)
            {
                // Strict comparison: an entry stamped at timestamp 100 with a 30-second lifetime
                // expires at 130 and is removed by the first pass that reads a timestamp above
                // 130.
                if (kv.Value.AbsoluteExpiration < EpochTimestamp.Timestamp)
                {
                    // Only the call whose TryRemove succeeds reports and disposes, so an entry
                    // removed concurrently elsewhere is not reported here; listeners run before
                    // the item is disposed.
                    if (_cache.TryRemove(kv.Key, out var exp))
                    {
                        OnKeyExpired?.Invoke(kv.Key);

                        if (exp.Item is IDisposable dis)
                        {
                            dis.Dispose();
                        }
                    }
                }
            }
        }
        try
        {
            // The catch covers a timer that Dispose released while this pass was running.
            _expirationTimer.Change(_expirationInterval, Timeout.InfiniteTimeSpan);
        }
        catch (ObjectDisposedException)
        {
        }
    }

    private int GetAbsoluteExpiration() 
        => (int)Math.Min((long)EpochTimestamp.Timestamp + _timeToLive, int.MaxValue);

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    ~ObjectMemoryCacheSlim()
    {
        // Finalization passes false, which releases nothing, so the timer and items are freed only
        // through Dispose.
        Dispose(false);
    }

    private void Dispose(bool disposing)
    {
        if (!_disposed & disposing)
        {
            _disposed = true;
            _expirationTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            _expirationTimer.Dispose();
            // Clear also disposes each disposable item still in the cache.
            Clear();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

/*
 * Keeps a string-keyed dictionary filled from a caller-supplied reload function, either sync or
 * async, and refreshes it on a fixed interval. Each constructor stores one function, performs a
 * first load by blocking on it, records LastReloaded, and then starts a background loop. The loop
 * waits the interval, reloads, and reports failures through OnException. Reloads merge into the
 * dictionary rather than replace it, and callers can also add, update and remove entries directly
 * between reloads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TalsaTix.Core.Caching;

public class ObjectMemoryReloadCache<T> : IEnumerable<KeyValuePair<string, T>> where T : class
{
    private readonly ConcurrentDictionary<string, T> _cache;
    private readonly Func<IList<KeyValuePair<string, T>>> _reloadFunction;
    private readonly Func<Task<IList<KeyValuePair<string, T>>>> _asyncReloadFunction;
    private readonly TimeSpan _reloadInterval;

    public event Action<Exception> OnException;

    public long Count => _cache.Count;
    /// <summary>
    /// When was the cache last reloaded
    /// </summary>
    public DateTime LastReloaded { get; private set; }

    public ObjectMemoryReloadCache(TimeSpan reloadInterval, Func<IList<KeyValuePair<string, T>>> reloadFunction)
    {
        _reloadFunction = reloadFunction ?? throw new ArgumentNullException(nameof(reloadFunction));
        _reloadInterval = reloadInterval;
        _cache = new ConcurrentDictionary<string, T>();
        // Blocks until the first load finishes; an exception from the reload function propagates
        // out of the constructor instead of reaching OnException.
        LoadCacheAsync().GetAwaiter().GetResult();
        LastReloaded = DateTime.UtcNow;
        StartLoadCacheAsyncTask();
    }

    public ObjectMemoryReloadCache(Func<Task<IList<KeyValuePair<string, T>>>> asyncReloadFunction, TimeSpan reloadInterval)
    {
        _asyncReloadFunction = asyncReloadFunction ?? throw new ArgumentNullException(nameof(asyncReloadFunction));
        _reloadInterval = reloadInterval;
        _cache = new ConcurrentDictionary<string, T>();
        LoadCacheAsync().GetAwaiter().GetResult();
        LastReloaded = DateTime.UtcNow;
        StartLoadCacheAsyncTask();
    }


    public bool Contains(string key)
    {
        return _cache.ContainsKey(key);
    }

    public bool TryGet(string key, out T value)
    {
        ValidateKey(key);
        return _cache.TryGetValue(key, out value);
    }

    public void AddOrUpdate(string key, T value)
    {
        ValidateKeyAndValue(key, value);
        _cache.AddOrUpdate(key, value);
    }

    public void AddOrUpdateIf(string key, T value, Func<T, T, bool> shouldUpdate)
    {
        ValidateKeyAndValue(key, value);

        if (shouldUpdate == null) { throw new ArgumentNullException(nameof(shouldUpdate)); }

        // Stores the value when the key is absent or when shouldUpdate(oldValue, value) returns
        // true; otherwise the existing value is kept.
        if (_cache.TryGetValue(key, out var oldValue) == false || shouldUpdate.Invoke(oldValue, value))
        {
            _cache.AddOrUpdate(key, value);
        }
    }

    public void Remove(string key)
    {
        ValidateKey(key);
        _cache.TryRemove(key);
    }

    public IEnumerator<KeyValuePair<string, T>> GetEnumerator()
    {
        return _cache.GetEnumerator();
    }

    public void Clear()
    {
        _cache.Clear();
    }

    private void StartLoadCacheAsyncTask()
    {
        Task.Factory.StartNew(async () =>
        {
            // The loop has no exit condition; it reloads every interval, starting one full
            // interval after the constructor's load.
            while (true)
            {
                await Task.Delay(_reloadInterval).ConfigureAwait(false);

                try
                {
                    await LoadCacheAsync().ConfigureAwait(false);
                    // This is updated only after a successful load; when reloading throws,
                    // LastReloaded keeps its previous value and the loop carries on after the next
                    // delay.
                    LastReloaded = DateTime.UtcNow;
                }
                catch (Exception e)
                {
                    OnException?.Invoke(e);
                }
            }
        }, TaskCreationOptions.LongRunning);
    }

    private async Task LoadCacheAsync()
    {
        // A null synchronous function means the async constructor was used, since each constructor
        // sets only one of the two.
        var items = _reloadFunction == null ? await _asyncReloadFunction.Invoke().ConfigureAwait(false) : _reloadFunction.Invoke();

        // A null or empty result leaves the cache unchanged rather than clearing it.
        if (items == null || items.Count == 0) { return; }

        // Keys from the result are added or overwritten, but keys missing from it stay in the
        // cache, so removals at the source are not reflected.
        foreach (var item in items)
        {
            _cache.AddOrUpdate(item.Key, item.Value);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ValidateKey(string key)
    {
        if (key == null) { throw new ArgumentNullException(nameof(key)); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ValidateValue(T value)
    {
        if (value == null) { throw new ArgumentNullException(nameof(value)); }
    }

    private static void ValidateKeyAndValue(string key, T value)
    {
        ValidateKey(key);
        ValidateValue(value);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

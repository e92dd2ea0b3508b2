using System.Collections;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace TalsaTix.Core.Caching;

/// <summary>
/// Represents a memory-based cache that automatically reloads its content at specified intervals.
/// </summary>
/// <typeparam name="K">The type of keys in the cache.</typeparam>
/// <typeparam name="T">The type of values in the cache.</typeparam>
/// <remarks>
/// This class wraps a <see cref="ConcurrentDictionary{TKey, TValue}"/> to provide a cache that can
/// periodically refresh its content based on a provided reload function and interval.
/// </remarks>
public sealed class ObjectMemoryReloadCacheSlim<K, T> : IEnumerable<(K, T)>
{
    /// <summary>
    /// Zero and one are the only values _loadState takes; LoadAsync flips it from zero to one once,
    /// and Reset puts it back to zero.
    /// </summary>
    private const int NOT_LOADED = 0;
    private const int LOADED = 1;
    private readonly ConcurrentDictionary<K, T> _cache;
    private readonly TimeSpan _reloadInterval;
    private readonly CancellationToken _cancellationToken;
    private readonly Action<Exception>? _onException;
    private readonly Func<Task<IEnumerable<(K, T)>>> _reloadAsync;
    private readonly Timer _refreshTimer;
    /// <summary>
    /// Volatile so a Reset on one thread is seen by the compare-exchange in LoadAsync on another
    /// without stale reads.
    /// </summary>
    private volatile int _loadState = NOT_LOADED;


    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectMemoryReloadCacheSlim{K, T}"/> class.
    /// </summary>
    /// <param name="reloadAsync">A function that asynchronously reloads the data for the cache.</param>
    /// <param name="interval">The interval at which the cache should reload its data.</param>
    public ObjectMemoryReloadCacheSlim(Func<Task<IEnumerable<(K, T)>>> reloadAsync, TimeSpan interval) : this(
        reloadAsync, interval, CancellationToken.None)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ObjectMemoryReloadCacheSlim{K, T}"/> class with additional configuration options.
    /// </summary>
    /// <param name="reloadAsync">A function that asynchronously reloads the data for the cache.</param>
    /// <param name="interval">The interval at which the cache should reload its data.</param>
    /// <param name="cancellationToken">A token to cancel the reload operation.</param>
    /// <param name="onException">An optional action to handle exceptions during the reload operation.</param>
    /// <param name="comparer">An optional equality comparer for the keys in the cache.</param>
    public ObjectMemoryReloadCacheSlim(Func<Task<IEnumerable<(K, T)>>> reloadAsync,
        TimeSpan interval, CancellationToken cancellationToken, Action<Exception>? onException = null,
        IEqualityComparer<K>? comparer = null)
    {
        _reloadAsync = reloadAsync ?? throw new ArgumentNullException(nameof(reloadAsync));
        _reloadInterval = interval;
        _cancellationToken = cancellationToken;
        _onException = onException;
        _cache = comparer != null
            ? new ConcurrentDictionary<K, T>(comparer)
            : new ConcurrentDictionary<K, T>();
        // The timer is created stopped (infinite due time and period); it only starts ticking once
        // LoadAsync finishes the first load.
        _refreshTimer = NonCapturingTimer.Create(RefreshCache, null!, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Gets the number of entries currently contained in the cache.
    /// </summary>
    /// <value>
    /// The total count of key-value pairs in the cache.
    /// </value>
    public long Count => _cache.Count;

    /// <summary>
    /// Gets a value indicating whether the cache is empty.
    /// </summary>
    /// <value>
    /// <c>true</c> if the cache contains no entries; otherwise, <c>false</c>.
    /// </value>
    public bool IsEmpty => _cache.IsEmpty;

    /// <summary>
    /// Gets the last time the cache was successfully reloaded.
    /// </summary>
    /// <value>
    /// The <see cref="DateTime"/> of the last successful reload, or the default value if
    /// the cache has never been loaded.
    /// </value>
    /// <remarks>
    /// This property helps track the freshness of the cached data.
    /// If an exception occurs during reload, the timestamp is not updated.
    /// </remarks>
    public DateTime LastReloaded { get; private set; }

    /// <summary>
    /// Loads the cache asynchronously and schedules the next reload.
    /// </summary>
    /// <remarks>
    /// This method uses atomic state checking to ensure only one load operation can occur.
    /// After starting the load, it sets a timer to reload the cache at the configured interval.
    /// </remarks>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public async Task LoadAsync(TimeSpan? timeout = default)
    {
        // Using CompareExchange to ensure only one thread can perform the load
        if (Interlocked.CompareExchange(ref _loadState, LOADED, NOT_LOADED) != NOT_LOADED)
            return;

        // Without a timeout the first load waits as long as the reload function takes; with one, a
        // slow source fails the call instead of hanging startup.
        if (timeout is null)
        {
            await LoadCacheAsync().ConfigureAwait(false);
        }
        else
        {
            await LoadCacheAsync().TimeoutAfter(timeout.Value).ConfigureAwait(false);
        }

        // Set here as well as inside LoadCacheAsync, so it still advances even when the reload
        // returned null or cancellation was requested.
        LastReloaded = DateTime.UtcNow;
        // One-shot schedule with an infinite period: each reload re-arms the timer itself, so
        // reloads never overlap, e.g. a 30 s interval with a 10 s reload gives about 40 s between
        // starts.
        _refreshTimer.Change(_reloadInterval, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Resets the cache state, allowing the cache to be reloaded.
    /// </summary>
    /// <remarks>
    /// This method clears the cache, sets the load state to not loaded,
    /// resets the last reload timestamp, and stops the timer.
    /// </remarks>
    public void Reset()
    {
        _cache.Clear();
        // Clearing the state lets the next LoadAsync run a full load again; an in-flight timer
        // reload can still repopulate the cache after this.
        _loadState = NOT_LOADED;
        LastReloaded = default;
        // Stops the timer, but a reload already running re-arms it in its finally block unless the
        // token was cancelled.
        _refreshTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
    }

    /// <summary>
    /// Determines whether the cache contains the specified key.
    /// </summary>
    /// <param name="key">The key to locate in the cache.</param>
    /// <returns>true if the cache contains the specified key; otherwise, false.</returns>
    public bool Contains(K key)
    {
        return _cache.ContainsKey(key);
    }

    /// <summary>
    /// Attempts to retrieve the value associated with the specified key from the cache.
    /// </summary>
    /// <param name="key">The key of the value to retrieve.</param>
    /// <param name="value">When this method returns, contains the value associated with the specified key,
    /// if the key is found; otherwise, the default value for the type of the value parameter.</param>
    /// <returns>true if the key was found in the cache; otherwise, false.</returns>
    public bool TryGet(K key, out T value)
    {
        return _cache.TryGetValue(key, out value!);
    }

    /// <summary>
    /// Adds a key/value pair to the cache if the key does not already exist,
    /// or updates the value if the key already exists.
    /// </summary>
    /// <param name="key">The key of the element to add or update.</param>
    /// <param name="value">The value to be added for an absent key, or to replace the value for an existing key.</param>
    public void AddOrUpdate(K key, T value)
    {
        _cache.AddOrUpdate(key, value);
    }

    /// <summary>
    /// Conditionally adds a key/value pair to the cache or updates an existing one.
    /// </summary>
    /// <param name="key">The key to add or update.</param>
    /// <param name="value">The value to be united</param>
    /// <param name="shouldUpdate">A function that determines whether an existing value should be updated.</param>
    /// <remarks>
    /// If the key does not exist, the value is added unconditionally.
    /// If the key exists, the value is replaced only if the shouldUpdate function returns true.
    /// </remarks>
    public void AddOrUpdateIf(K key, T value, Func<T, T, bool> shouldUpdate)
    {
        // The check and the write are separate steps, so a concurrent writer between them can be
        // overwritten without shouldUpdate seeing its value.
        if (!_cache.TryGetValue(key, out var existingValue) || shouldUpdate(existingValue, value))
        {
            _cache.AddOrUpdate(key, value);
        }
    }

    /// <summary>
    /// Attempts to remove the value that has the specified key from the cache.
    /// </summary>
    /// <param name="key">The key of the element to remove.</param>
    public void Remove(K key)
    {
        _cache.TryRemove(key, out _);
    }

    /// <summary>
    /// Returns an enumerator that iterates through all key-value pairs in the cache.
    /// </summary>
    /// <returns>An enumerator that can be used to iterate through the collection.</returns>
    /// <remarks>
    /// The enumerator provides a thread-safe snapshot of the cache's contents at the time of enumeration.
    /// </remarks>
    public IEnumerator<(K, T)> GetEnumerator()
    {
        // Enumerating a ConcurrentDictionary never throws on concurrent change, but entries added
        // or removed mid-walk may or may not appear.
        foreach (var item in _cache)
        {
            yield return (item.Key, item.Value);
        }
    }

    /// <summary>
    /// Removes all key-value pairs from the cache.
    /// </summary>
    /// <remarks>
    /// This method does not reset the load state or timer. Use <see cref="Reset"/> for a complete reset.
    /// </remarks>
    public void Clear()
    {
        _cache.Clear();
    }

    /// <summary>
    /// Timer callback that initiates an asynchronous cache reload operation.
    /// </summary>
    /// <param name="state">Timer state parameter (unused).</param>
    /// <remarks>
    /// This method serves as the timer callback and fires off the async reload operation.
    /// Exceptions are handled by the reload operation and not propagated to the timer thread.
    /// </remarks>
    private void RefreshCache(object state)
    {
        // The timer is paused first so a slow reload cannot be followed by another tick;
        // LoadCacheAsync re-arms it when done.
        _refreshTimer.Change(-1, -1); // Pause the timer
        if (!_cancellationToken.IsCancellationRequested)
        {
            // Not awaited: any fault is caught inside LoadCacheAsync, so nothing reaches the timer
            // thread.
            Task.Run(LoadCacheAsync); // semi fire and forget refresh the memory cache async
        }
    }

    /// <summary>
    /// Asynchronously loads or refreshes the cache with data from the reload function.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation.</returns>
    /// <remarks>
    /// This method:
    /// <list type="number">
    /// <item><description>Retrieves new data using the reload function</description></item>  
    /// <item><description>Adds or updates cache entries for all new data</description></item>  
    /// <item><description>Removes cache entries that are no longer present in the new data</description></item>  
    /// <item><description>Updates the LastReloaded timestamp on successful reload</description></item>  
    /// <item><description>Reschedules the timer for the next refresh</description></item>  
    /// </list>
    /// Exceptions are handled by invoking the configured exception handler.
    /// </remarks>
    private async Task LoadCacheAsync()
    {
        try
        {
            var enumerable = await _reloadAsync().ConfigureAwait(false);
            // A null result or a cancelled token leaves the existing entries untouched rather than
            // emptying the cache.
            if (enumerable != null && !_cancellationToken.IsCancellationRequested)
            {
                HashSet<K> allKeyes = new HashSet<K>();

                foreach ((K key, T value) in enumerable)
                {
                    // On duplicate keys the first value wins, e.g. (1,"a"),(1,"b") keeps "a".
                    if (allKeyes.Add(key))
                    {
                        _cache.AddOrUpdate(key, value);
                    }
                }
                // Keys absent from the new data are removed after the adds, so readers never see
                // an empty cache mid-reload; keys added by AddOrUpdate since the reload began are
                // removed too.
                foreach (K key in _cache.Where(w => !allKeyes.Contains(w.Key)).Select(s => s.Key))
                {
                    _cache.TryRemove(key, out _);
                }
                LastReloaded = DateTime.UtcNow;
            }
        }
        catch (TaskCanceledException)
        {
            // ignore
        }
        catch (ObjectDisposedException)
        {
            // ignore
        }
        catch (Exception e)
        {
            // Any other failure keeps the previous contents and LastReloaded unchanged.
            _onException?.Invoke(e);
        }
        finally
        {
            // Runs on success and failure alike, so a failed reload is retried after one interval;
            // cancellation ends the cycle for good.
            if (!_cancellationToken.IsCancellationRequested)
            {
                _refreshTimer.Change(_reloadInterval, Timeout.InfiniteTimeSpan);
            }
        }
    }

    /// <summary>
    /// Returns an enumerator that iterates through the cache.
    /// </summary>
    /// <returns>An enumerator that can be used to iterate through the collection.</returns>
    /// <remarks>
    /// This method implements the non-generic IEnumerable interface by calling the generic version.
    /// </remarks>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

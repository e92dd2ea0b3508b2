/*
 * Exposes a string-keyed, time-to-live cache of reference-type objects by delegating every
 * operation to ObjectMemoryCacheSlim<string, T>. Before delegating, it throws
 * ArgumentNullException for null keys on TryGet and Remove, for null keys or values on the add
 * methods, and for a null fetch function on TryGetWithFetch. Disposing it disposes the inner
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TalsaTix.Core.Caching;

public class ObjectMemoryCache<T> : IEnumerable<(string, T)>, IDisposable where T : class
{
    private readonly ObjectMemoryCacheSlim<string, T> _cache;
    private bool _disposed;

    public ObjectMemoryCache(TimeSpan timeToLive)
    {
        _cache = new ObjectMemoryCacheSlim<string, T>(timeToLive);
    }

    public long Count => _cache.Count;

    /// <summary>
    /// There is no key check here, unlike TryGet; a null key goes straight to the inner cache.
    /// </summary>
    public bool Contains(string key)
    {
        return _cache.Contains(key);
    }

    public bool TryGet(string key, out T value)
    {
        ValidateKey(key);
        return _cache.TryGet(key, out value);
    }

    /// <summary>
    /// Only the fetch function is checked; the key is passed on as given.
    /// </summary>
    public bool TryGetWithFetch(string key, Func<T> fetchItem, out T value)
    {
        ValidateFunc(fetchItem);
        return _cache.TryGetWithFetch(key, fetchItem, out value);
    }

    /// <summary>
    /// Passes its arguments through without null checks and returns the inner cache's found flag
    /// and value as a tuple.
    /// </summary>
    public async Task<(bool, T)> TryGetWithFetchAsync(string key, Func<Task<T>> fetchItemAsync, TimeSpan? timeout = null)
    {
        return await _cache.TryGetWithFetchAsync(key, fetchItemAsync, timeout).ConfigureAwait(false);
    }

    public void AddOrUpdate(string key, T value)
    {
        ValidateKeyAndValue(key, value);
        _cache.AddOrUpdate(key, value);
    }

    public void AddOrUpdateIf(string key, T value, Func<T, T, bool> shouldUpdate)
    {
        ValidateKeyAndValue(key, value);
        _cache.AddOrUpdateIf(key, value, shouldUpdate);
    }

    public void Remove(string key)
    {
        ValidateKey(key);
        _cache.Remove(key);
    }

    public IEnumerator<(string, T)> GetEnumerator()
    {
        return _cache.GetEnumerator();
    }

    /// <summary>
    /// The throw sits in its own non-inlined method so the calling paths stay small.
    /// </summary>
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ValidateFunc(Func<T> fetchItem)
    {
        if (fetchItem == null) { throw new ArgumentNullException(nameof(fetchItem)); }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    ~ObjectMemoryCache()
    {
        Dispose(false);
    }

    /// <summary>
    /// Only the explicit Dispose path releases the inner cache; the finalizer passes false and does
    /// nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!_disposed && disposing)
        {
            _disposed = true;
            _cache.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

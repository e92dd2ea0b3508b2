/*
 * Acts as an expiring set by storing each key in ObjectMemoryCacheSlim<T, bool> with a placeholder
 * value of true and enumerating only the keys. The time to live, the keepFrequentAccessAlive flag
 * and an optional equality comparer pass straight through to the inner cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Timeout = System.Threading.Timeout;

namespace TalsaTix.Core.Caching;

public sealed class ObjectMemoryCacheSlim<T> : IEnumerable<T>, IDisposable
{
    private readonly ObjectMemoryCacheSlim<T, bool> _cache;
    private bool _disposed;

    public ObjectMemoryCacheSlim(TimeSpan timeToLive, bool keepFrequentAccessAlive, IEqualityComparer<T> comparer = null)
    {
        _cache = new ObjectMemoryCacheSlim<T, bool>(timeToLive, keepFrequentAccessAlive, comparer);
    }

    public long Count => _cache.Count;
    public bool IsEmpty => _cache.IsEmpty;

    /// <summary>
    /// Defaults keepFrequentAccessAlive to false.
    /// </summary>
    public ObjectMemoryCacheSlim(TimeSpan timeToLive, IEqualityComparer<T> comparer = null) : this(timeToLive, false, comparer)
    {
    }

    public bool Contains(T key)
    {
        return _cache.Contains(key);
    }

    public void AddOrUpdate(T key)
    {
        _cache.AddOrUpdate(key, true);
    }


    public void Remove(T key)
    {
        _cache.Remove(key);
    }

    public IEnumerator<T> GetEnumerator()
    {
        foreach (var kp in _cache)
        {
            // The inner cache yields key/value tuples; only Item1, the key, is returned.
            yield return kp.Item1;
        }
    }

    ~ObjectMemoryCacheSlim()
    {
        Dispose(false);
    }

    /// <summary>
    /// Only an explicit Dispose call disposes the inner cache; the finalizer path does nothing.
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

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

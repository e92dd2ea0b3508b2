using System.Text;

namespace TalsaTix.Core.Caching;

/// <summary>  
/// Provides a thread-local cache of <see cref="StringBuilder"/> instances to reduce allocations.  
/// </summary>  
public static class StringBuilderCache
{
    /// <summary>
    /// One cached builder per thread; no locking is needed because each thread sees only its own
    /// slot.
    /// </summary>
    [System.ThreadStatic] private static StringBuilder _cachedInstance;
    /// <summary>
    /// Not thread-static, so every thread shares and overwrites this high-water capacity.
    /// </summary>
    private static int _currentCapacity;

    /// <summary>  
    /// Acquires a <see cref="StringBuilder"/> instance, either reusing the cached instance or creating a new one with the specified capacity.  
    /// </summary>  
    /// <param name="capacity">The minimum initial capacity of the <see cref="StringBuilder"/>. Defaults to 16.</param>  
    /// <returns>A <see cref="StringBuilder"/> instance ready for use.</returns>  
    /// <remarks>  
    /// The returned <see cref="StringBuilder"/> is cleared before use.  
    /// Remember to call <see cref="Release(StringBuilder)"/> after use to return the instance to the cache.  
    /// </remarks>  
    public static StringBuilder Acquire(int capacity = 16)
    {
        var sb = _cachedInstance;

        if (sb == null)
        {
            // A new builder is handed out only when the slot is empty, e.g. during nested use on
            // one thread.
            _currentCapacity = capacity;
            // start here for now. We can adjust dynamically.
            return new StringBuilder(capacity);
        }

        // The slot is emptied so a nested Acquire on the same thread cannot get the same builder.
        _cachedInstance = null;
        sb.Clear();
        return sb;
    }

    /// <summary>  
    /// Releases a <see cref="StringBuilder"/> instance back to the cache for reuse.  
    /// </summary>  
    /// <param name="sb">The <see cref="StringBuilder"/> instance to release.</param>  
    /// <remarks>  
    /// If the instance is larger than the current cached capacity, a new instance is created with the larger capacity for future use.  
    /// </remarks>  
    public static void Release(StringBuilder sb)
    {
        // A builder that grew past the recorded capacity is dropped and replaced by a fresh one of
        // that size, e.g. 16 grown to 64 gives a new empty 64 builder in the slot.
        if (sb.Capacity > _currentCapacity)
        {
            _currentCapacity = sb.Capacity;
            sb = null;
            _cachedInstance = new StringBuilder(_currentCapacity);
            return;
        }

        _cachedInstance = sb;
    }

    /// <summary>  
    /// Returns the string representation of the <see cref="StringBuilder"/> and releases it back to the cache.  
    /// </summary>  
    /// <param name="sb">The <see cref="StringBuilder"/> instance.</param>  
    /// <returns>The string contained in the <see cref="StringBuilder"/>.</returns>  
    public static string GetStringAndRelease(StringBuilder sb)
    {
        // The string is taken before release, since the builder is cleared the next time it is
        // acquired.
        var result = sb.ToString();
        Release(sb);

        return result;
    }
}

using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace TalsaTix.Core.Caching;

/// <summary>  
/// Represents a signal instance that can be waited on or released.  
/// </summary>  
/// <remarks>  
/// Signals are created and managed by the <see cref="Signals"/> class.  
/// Use <see cref="Wait()"/> to block until the signal is released or a timeout occurs.  
/// </remarks>  
public sealed class Signal : IDisposable
{
    private readonly Signals _signals;
    private readonly ManualResetEventSlim _manualResetEventSlim;
    private readonly string _key;


    /// <summary>
    /// Each Signal shares the event stored under its key, so every holder of the same key wakes on
    /// one Release.
    /// </summary>
    internal Signal(Signals signals, string key, ManualResetEventSlim manualResetEventSlim)
    {
        _signals = signals;
        _manualResetEventSlim = manualResetEventSlim;
        _key = key;
    }
    /// <summary>  
    /// Blocks the current thread until the signal is released or the timeout expires.  
    /// </summary>  
    /// <returns>  
    /// <c>true</c> if the signal was set before the timeout; otherwise, <c>false</c>.  
    /// </returns>  
    public bool Wait(TimeSpan atLeast)
    {
        // The wait is capped by the manager's Timeout, read on each call, so changing
        // Signals.Timeout affects waits already holding a Signal.
        return _manualResetEventSlim.WaitAtLeast(_signals.Timeout, atLeast);
    }

    public bool Wait(TimeSpan atLeast, CancellationToken cancellationToken)
    {
        return _manualResetEventSlim.WaitAtLeast(_signals.Timeout, atLeast, cancellationToken);
    }

    public async Task<bool> WaitAsync(TimeSpan atLeast)
    {
        return await _manualResetEventSlim.WaitAtLeastAsync(_signals.Timeout, atLeast).ConfigureAwait(false);
    }

    public async Task<bool> WaitAsync(TimeSpan atLeast, CancellationToken cancellationToken)
    {
        return await _manualResetEventSlim.WaitAtLeastAsync(_signals.Timeout, atLeast, cancellationToken)
            .ConfigureAwait(false);
    }


    /// <summary>  
    /// Blocks the current thread until the signal is released or the timeout expires.  
    /// </summary>  
    /// <returns>  
    /// <c>true</c> if the signal was set before the timeout; otherwise, <c>false</c>.  
    /// </returns>  
    public bool Wait()
    {
        // Returns false when Signals.Timeout elapses without a Release.
        return _manualResetEventSlim.Wait(_signals.Timeout);
    }

    public bool Wait(CancellationToken cancellationToken)
    {
        return _manualResetEventSlim.Wait(_signals.Timeout, cancellationToken);
    }

    /// <summary>
    /// Disposing drops the key from the manager for every holder; a later Get with that key creates
    /// a new, unset event that earlier holders do not see.
    /// </summary>
    public void Dispose()
    {
        _signals?.Remove(_key);
    }
}


/// <summary>  
/// Manages a collection of signals identified by string keys.  
/// </summary>  
/// <remarks>  
/// Provides methods to acquire and release signals, allowing coordination between threads or async operations.  
/// </remarks>  
public sealed class Signals
{
    /// <summary>
    /// Lazy wrappers make sure GetOrAdd racing on one key builds only one event that all callers
    /// share.
    /// </summary>
    internal readonly ConcurrentDictionary<string, Lazy<ManualResetEventSlim>> _signals;

    /// <summary>  
    /// Initializes a new instance of the <see cref="Signals"/> class with the specified timeout.  
    /// </summary>  
    /// <param name="timeout">  
    /// The timeout duration used by signals created by this manager when waiting.  
    /// </param>  
    public Signals(TimeSpan timeout)
    {
        _signals = new ConcurrentDictionary<string, Lazy<ManualResetEventSlim>>();
        Timeout = timeout;
    }

    /// <summary>  
    /// Gets or sets the timeout duration used by signals when waiting.  
    /// </summary>  
    public TimeSpan Timeout { get; set; }

    /// <summary>  
    /// Acquires the signal associated with the specified key, creating it if it does not exist.  
    /// </summary>  
    /// <param name="key">The unique key identifying the signal.</param>  
    /// <returns>A <see cref="Signal"/> instance representing the signal.</returns>  
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="key"/> is null or empty.</exception>  
    public Signal Get(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            throw new ArgumentNullException(nameof(key));
        }

        // The event is created unset and never reset here, so once released, later waits on that
        // key return at once until it is removed.
        var resetEvent = _signals.GetOrAdd(key, ProduceLazy).Value;
        return new Signal(this, key, resetEvent);
    }

    /// <summary>  
    /// Releases the signal associated with the specified key, allowing waiting threads to proceed.  
    /// </summary>  
    /// <param name="key">The unique key identifying the signal.</param>  
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="key"/> is null or empty.</exception>  
    /// <remarks>  
    /// If the signal does not exist, this method does nothing.  
    /// </remarks>  
    public void Release(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            ThrowOnEmptyKey(nameof(key));
        }

        // Releasing a key nobody has fetched does nothing, so a Release before the first Get is
        // lost.
        if (_signals.TryGetValue(key, out var lazy))
        {
            lazy.Value.Set();
        }
    }

    internal void Remove(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            ThrowOnEmptyKey(nameof(key));
        }

        _signals.TryRemove(key, out _);
    }

    private static ManualResetEventSlim CreateMres() => new ManualResetEventSlim(false);

    private static Lazy<ManualResetEventSlim> ProduceLazy(string signalKey) =>
        new Lazy<ManualResetEventSlim>(CreateMres);

    /// <summary>
    /// Kept out of line so the throw does not bloat the callers' hot path.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowOnEmptyKey(string name) => throw new ArgumentNullException(name);
}

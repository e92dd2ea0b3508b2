using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace TalsaTix.Core;

/// <summary>
/// Represents an epoch timestamp class with periodic updates.
/// </summary>
public sealed class EpochTimestamp : IDisposable
{
    /// <summary>
    /// Timestamp update in milliseconds.
    /// </summary>
    private const int TimestampTimerInterval = 500;

    // we use our own timer here to avoid any deadlock situations with .NET's sometimes buggy thread pool timers, which
    // can freeze the whole application, particularly under container environments for some reason with older versions of
    // .NET runtime.
    private readonly Timer _timestampTimer;
    private readonly DateTime _epoch;

    /// <summary>
    /// Gets the current, shared timestamp.
    /// </summary>
    public int Timestamp => _currentTimestamp;

    /// <summary>
    /// Gets the current time.
    /// </summary>
    public DateTime DateTime => _epoch.AddSeconds(_currentTimestamp);

    /// <summary>
    /// Creates a new <see cref="EpochTimestamp"/> using the given epoch, if any.
    /// </summary>
    /// <param name="epoch">The epoch to create <see cref="EpochTimestamp"/> with.</param>
    [SuppressMessage("Style", "IDE0290:Use primary constructor", Justification = "<Pending>")]
    public EpochTimestamp(DateTime? epoch = null)
    {
        // With no epoch given, the count starts near zero at construction time.
        _epoch = epoch ?? DateTime.UtcNow;
        // Due after 500 ms with no period, so the timer fires once and each callback re-arms it.
        // Until that first tick, Timestamp reads 0 and DateTime reads the epoch.
        _timestampTimer = NonCapturingTimer.Create(SetCurrentTimestamp, null, EpochTimestamp.TimestampTimerInterval, -1);
    }

    /// <summary>
    /// Gets the number of seconds since epoch for a given <see cref="DateTime"/>.
    /// </summary>
    /// <param name="value">The <see cref="DateTime"/> to retrieve in time since epoch.</param>
    /// <returns>The number of seconds since epoch.</returns>
    public int GetTimeSinceEpoch(DateTime value) => (int)value.Subtract(_epoch).TotalSeconds;

    /// <summary>
    /// Gets the <see cref="DateTime"/> representation of a given number of seconds since epoch.
    /// </summary>
    /// <param name="currentTimestamp">The number of seconds since epoch.</param>
    /// <returns>The <see cref="DateTime"/> representation of a given number of seconds since epoch.</returns>
    public DateTime GetTimeSinceEpoch(int currentTimestamp) => _epoch.AddSeconds(currentTimestamp);

    /// <summary>
    /// Creates a new <see cref="EpochTimestamp"/> using the current time as its epoch.
    /// </summary>
    /// <returns>The <see cref="EpochTimestamp"/> with the current time as its epoch.</returns>
    public static EpochTimestamp Create() => new();

    /// <summary>
    /// Updates the current seconds since epoch.
    /// </summary>
    /// <param name="state">An object containing information to be used by the callback method, or null.</param>
    private void SetCurrentTimestamp(object state)
    {
        // Disarm first so only the re-arm at the end schedules the next tick, and ticks never
        // overlap.
        try
        {
            this._timestampTimer.Change(-1, -1);
        }
        catch (ObjectDisposedException)
        {
            return;
        }

        int start, end;
        // Retry if another writer changed the count between the read and the compare-exchange.
        do
        {
            start = _currentTimestamp;
            // The cast truncates toward zero: 2.9 s gives 2, and -1.5 s gives -1. An int holds
            // about 68 years of seconds.
            end = GetTimeSinceEpoch(DateTime.UtcNow);

            // Fixes out of date cache issues with Interlocked.Exchange on ARM64;
            // see: https://github.com/dotnet/runtime/issues/68622
#pragma warning disable CS0420 // A reference to a volatile field will not be treated as volatile
        } while (start != Interlocked.CompareExchange(ref _currentTimestamp, end, start));
#pragma warning restore CS0420 // A reference to a volatile field will not be treated as volatile

        try
        {
            this._timestampTimer.Change(EpochTimestamp.TimestampTimerInterval, -1);
        }
        catch (ObjectDisposedException)
        {
        }
    }

    /// <summary>
    /// The current number of seconds since epoch.
    /// </summary>
    /// <remarks>
    /// Timestamps updated every 500ms.
    /// </remarks>
    private volatile int _currentTimestamp;

    /// <summary>
    /// User land finalization.
    /// </summary>
    ~EpochTimestamp() => Dispose(disposing: false);

    private bool _disposed;

    /// <summary>
    /// The <see cref="IDisposable"/> implementation.
    /// </summary>
    /// <param name="disposing">indicator if called from dispose or finalizer.</param>
    private void Dispose(bool disposing)
    {
        // A finalizer call and a repeated call both return here, so the timer is only touched from
        // an explicit Dispose.
        if (this._disposed | !disposing)
            return;

        // Set before stopping the timer so a second Dispose returns early.
        this._disposed = true;

        // stop the timers, so they don't get called again.
        this._timestampTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        //  dispose the timers
        this._timestampTimer.Dispose();
    }

    /// <summary>
    /// Implementation of <see cref="IDisposable"/> to dispose the timer safely.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);

        // After an explicit Dispose the finalizer has nothing left to do.
        GC.SuppressFinalize(this);
    }
}

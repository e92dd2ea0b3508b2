/*
 * Suppresses ExecutionContext flow only around the Timer constructor, so the timer captures no
 * context. Flow is restored in finally even if construction throws. When the caller had already
 * suppressed flow, it stays suppressed.
 */
namespace TalsaTix.Core;

/// <summary>
/// Creates timers without flowing the current ExecutionContext (AsyncLocals) into the callback.
/// </summary>
public static class NonCapturingTimer
{
    public static Timer Create(TimerCallback callback, object? state, TimeSpan dueTime, TimeSpan period)
    {
        ArgumentNullException.ThrowIfNull(callback);

        var restoreFlow = false;
        try
        {
            if (!ExecutionContext.IsFlowSuppressed())
            {
                ExecutionContext.SuppressFlow();
                restoreFlow = true;
            }

            return new Timer(callback, state, dueTime, period);
        }
        finally
        {
            if (restoreFlow)
            {
                ExecutionContext.RestoreFlow();
            }
        }
    }

    /// <summary>
    /// A value of -1 becomes a TimeSpan of -1 ms, which Timer treats as infinite, as with
    /// Timeout.Infinite.
    /// </summary>
    public static Timer Create(TimerCallback callback, object? state, int dueTime, int period) =>
        Create(callback, state, TimeSpan.FromMilliseconds(dueTime), TimeSpan.FromMilliseconds(period));
}

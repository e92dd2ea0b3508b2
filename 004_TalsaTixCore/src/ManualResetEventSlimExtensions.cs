/*
 * Gives waits on a ManualResetEventSlim a minimum duration. The wait ends when the event is set or
 * the timeout passes, and any time still left before atLeast is then spent in Task.Delay. The sync
 * version blocks the calling thread for both parts. The async version returns at once on an
 * already set event; otherwise it waits on the event's WaitHandle through a thread-pool
 * registration, so no thread is blocked.
 */
namespace TalsaTix.Core;

public static class ManualResetEventSlimExtensions
{
    /// <summary>
    /// Waits for the event or the timeout, then pads the total wait out to at least atLeast.
    /// </summary>
    public static bool WaitAtLeast(this ManualResetEventSlim resetEvent, TimeSpan timeout, TimeSpan atLeast,
        CancellationToken cancellationToken = default)
    {
        var startTicks = StopwatchSlim.GetStartTicks();
        var result = resetEvent.Wait(timeout, cancellationToken);
        // Both values are truncated to whole milliseconds. With atLeast of 500 ms and the event
        // set after 120 ms, 380 ms of delay follow. A wait already past atLeast gives a negative
        // value and no delay. A cancelled token makes the delay throw instead of returning the
        // result.
        var remaining = (int)atLeast.TotalMilliseconds - (int)StopwatchSlim.GetElapsedMilliseconds(startTicks);
        if (remaining > 0)
            Task.Delay(remaining, cancellationToken).GetAwaiter().GetResult();
        return result;
    }

    public static async Task<bool> WaitAtLeastAsync(this ManualResetEventSlim resetEvent, TimeSpan timeout, TimeSpan atLeast,
        CancellationToken cancellationToken = default)
    {
        var startTicks = StopwatchSlim.GetStartTicks();
        var result = resetEvent.IsSet || await WaitAsync(resetEvent.WaitHandle, timeout, cancellationToken).ConfigureAwait(false);
        var remaining = (int)atLeast.TotalMilliseconds - (int)StopwatchSlim.GetElapsedMilliseconds(startTicks);
        if (remaining > 0)
            await Task.Delay(remaining, cancellationToken).ConfigureAwait(false);
        return result;
    }

    private static async Task<bool> WaitAsync(WaitHandle handle, TimeSpan timeout, CancellationToken cancellationToken)
    {
        // Asynchronous continuations keep the awaiting code off the thread-pool wait callback and
        // off the cancellation callback.
        var tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        // With executeOnlyOnce set, the callback fires once; timedOut false (a signal) gives true,
        // and a timeout gives false.
        var registration = ThreadPool.RegisterWaitForSingleObject(handle,
            (state, timedOut) => ((TaskCompletionSource<bool>)state!).TrySetResult(!timedOut), tcs, timeout, true);
        try
        {
            using (cancellationToken.Register(() => tcs.TrySetCanceled(cancellationToken)))
                return await tcs.Task.ConfigureAwait(false);
        }
        finally
        {
            // Unregistering in finally stops the pooled wait even when cancellation ends the await
            // first.
            registration.Unregister(null);
        }
    }
}

using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// Calls callback with state after dueTime, then every period (ms) until cancelled. With
    /// waitForCallbackBeforeNextPeriod the next period starts once the callback has returned.
    /// </summary>
    public sealed class Timer : CancellationTokenSource
    {
        public Timer(TimerCallback callback, object state, int dueTime, int period, bool waitForCallbackBeforeNextPeriod)
        {
            var token = Token;
            Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(dueTime, token).ConfigureAwait(false);
                    while (!token.IsCancellationRequested)
                    {
                        if (waitForCallbackBeforeNextPeriod) callback(state);
                        else _ = Task.Run(() => callback(state));
                        await Task.Delay(period, token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancel ends the ticks.
                }
            });
        }
    }
}

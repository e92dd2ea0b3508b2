/*
 * Runs an async action in a loop. A throw is caught while the attempt number is within RetryCount
 * and the token is not cancelled. BeforeRetryAsync then traces a warning (when LoggingEnabled is
 * set), raises OnRetryBeforeDelay and waits GetDelay before the next attempt. Once the attempts
 * are used up, or cancellation is requested, the exception propagates. The non-generic overloads
 * wrap the action so that every path shares the one generic loop.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TalsaTix.Core.Retries;

/// <summary>
/// Describes one failed attempt: the caller location filled by the Caller* attributes, the 1-based
/// number of the retry about to run, and the exception that caused it.
/// </summary>
public sealed class RetryEventArgs : EventArgs
{
    public string CallerMemberName { get; init; }
    public string CallerFilePath { get; init; }
    public int CallerLineNumber { get; init; }
    public int CurrentRetryCount { get; init; }
    public Exception LastException { get; init; }
}

/// <summary>
/// Runs an action and, when it throws, runs it again up to RetryCount more times with the delay
/// given by GetDelay. Keeps no per-run state, so one instance can be pooled and reused.
/// </summary>
public abstract class RetryStrategy
{
    protected RetryStrategy(bool loggingEnabled, int retryCount)
    {
        LoggingEnabled = loggingEnabled;
        RetryCount = retryCount;
    }

    public bool LoggingEnabled { get; }
    public int RetryCount { get; }

    public event EventHandler<RetryEventArgs> OnRetryBeforeDelay;

    protected abstract TimeSpan GetDelay(int currentRetryCount);

    public async Task<T> ExecuteActionAsync<T>(Func<Task<T>> action, CancellationToken cancellationToken = default,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        // With RetryCount 2, attempts run with retry 1, 2 and 3, and the filter rejects the third
        // throw, so the action is called at most three times. RetryCount 0 means a single call.
        for (var retry = 1; ; retry++)
        {
            try
            {
                // The when filter below leaves the final exception uncaught, so it escapes with
                // its original stack trace and no rethrow.
                return await action().ConfigureAwait(false);
            }
            catch (Exception ex) when (retry <= RetryCount && !cancellationToken.IsCancellationRequested)
            {
                // If the delay is cancelled, Task.Delay's OperationCanceledException ends the loop
                // in place of the action's exception.
                await BeforeRetryAsync(ex, retry, cancellationToken, callerMemberName, callerFilePath, callerLineNumber)
                    .ConfigureAwait(false);
            }
        }
    }

    public Task ExecuteActionAsync(Func<Task> action, CancellationToken cancellationToken = default,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        // The returned true is discarded; it only lets the void action reuse the generic loop.
        return ExecuteActionAsync(async () =>
        {
            await action().ConfigureAwait(false);
            return true;
        }, cancellationToken, callerMemberName, callerFilePath, callerLineNumber);
    }

    public Task ExecuteActionWithTraceAsync(Func<Task> action,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        // Passes CancellationToken.None, so only the attempt count stops retries. The caller info
        // is forwarded explicitly so that it names this method's caller and not this method.
        return ExecuteActionAsync(action, CancellationToken.None, callerMemberName, callerFilePath, callerLineNumber);
    }

    private async Task BeforeRetryAsync(Exception ex, int retry, CancellationToken cancellationToken,
        string callerMemberName, string callerFilePath, int callerLineNumber)
    {
        if (LoggingEnabled)
        {
            Trace.TraceWarning($"{callerMemberName} failed. Retry:{retry}, {callerFilePath}, {callerLineNumber}: {ex.Message}");
        }

        // Handlers run synchronously before the delay. A handler that throws ends the retries with
        // its own exception.
        OnRetryBeforeDelay?.Invoke(this, new RetryEventArgs
        {
            CallerMemberName = callerMemberName,
            CallerFilePath = callerFilePath,
            CallerLineNumber = callerLineNumber,
            CurrentRetryCount = retry,
            LastException = ex
        });

        var delay = GetDelay(retry);
        // A zero or negative delay skips Task.Delay, and the next attempt starts at once.
        if (delay > TimeSpan.Zero)
        {
            await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
        }
    }
}

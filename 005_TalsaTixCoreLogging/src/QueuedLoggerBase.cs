namespace TalsaTix.Core.Logging;

using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using global::TalsaTix.Core.Retries;

/// <summary>
/// Base class for queued loggers.
/// </summary>
/// <remarks>
/// If your logging medium is of a cost-adding nature (such as Azure Table Storage or SQL) then
/// it makes sense to queue logs for X interval batch write them.
///
/// Azure Table Storage is an example. Batch writes are charged as one transaction.
/// </remarks>
public abstract class QueuedLoggerBase
{
    /// <summary>
    /// The maximum length allowed
    /// </summary>
    private const int MaxLength = 2147483646;

    /// <summary>
    /// The logging levels.
    /// </summary>
    protected string[] LoggingLevels;

    /// <summary>
    /// The FlushTimer interval system timer.
    /// </summary>
    private readonly Timer FlushTimer;

    /// <summary>
    /// Gets or sets the number of seconds between each flush time.
    /// </summary>
    /// <value>
    /// The NumberOfSeconds between each flush time.
    /// </value>
    public ushort FlushIntervalSeconds { get; set; }

    /// <summary>
    /// Pool of retry strategies to reuse.
    /// </summary>
    private readonly ConcurrentQueue<RandomIntervalRetryStrategy> _retryObjectPool = new ConcurrentQueue<RandomIntervalRetryStrategy>();

    /// <summary>
    /// Gets the queue.
    /// </summary>
    /// <value>
    /// The queue.
    /// </value>
    private readonly ConcurrentQueue<LogEntry> Queue = new ConcurrentQueue<LogEntry>();

    /// <summary>
    /// Initializes a new instance of the <see cref="QueuedLoggerBase"/> class.
    /// </summary>
    /// <param name="loggingLevels">The logging levels.</param>
    /// <param name="flushIntervalSeconds">The flush interval seconds.</param>
    protected QueuedLoggerBase(string[] loggingLevels = null, ushort flushIntervalSeconds = 3)
    {
        this.LoggingLevels = loggingLevels;
        this.FlushIntervalSeconds = flushIntervalSeconds;
        if (this.FlushIntervalSeconds > 0)
        {
            // The timer is one-shot (infinite period); WriteLogEntriesAsync rearms it after each
            // write, so flushes never overlap from the timer alone. With an interval of zero no
            // timer exists and entries are written on enqueue.
            this.FlushTimer = NonCapturingTimer.Create(this.FlushLogEntries, null, TimeSpan.FromSeconds(this.FlushIntervalSeconds), Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="QueuedLoggerBase"/> class.
    /// </summary>
    ~QueuedLoggerBase()
    {
        try
        {
            // Entries still queued at finalization are handed to a background task, which may not
            // finish if the process is exiting.
            this.FlushLogEntries(null);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
    }

    /// <summary>
    /// Occurs on exceptions only.
    /// </summary>
    public event Action<Exception, LogEntry[]> OnException;

    /// <summary>
    /// Determines whether the logger contain the specified logging level.
    /// </summary>
    /// <param name="loggingLevel">The logging level.</param>
    /// <returns>
    /// Whether the logger contain the specified logging level.
    /// </returns>
    public bool ContainsLoggingLevel(string loggingLevel)
    {
        // With no configured levels only Production passes; Exception always passes whatever the
        // configuration.
        return (this.LoggingLevels == null && loggingLevel == LoggingLevel.Production)
               || (this.LoggingLevels != null && this.LoggingLevels.Contains(loggingLevel))
               || (loggingLevel == LoggingLevel.Exception);
    }

    /// <summary>
    /// Configures the logging levels.
    /// </summary>
    /// <param name="loggingLevels">The logging levels.</param>
    public void ConfigureLoggingLevels(string[] loggingLevels)
    {
        // The array is replaced atomically so readers in ContainsLoggingLevel see either the old
        // or the new set.
        Interlocked.Exchange(ref this.LoggingLevels, loggingLevels);
    }

    /// <summary>
    /// Handles the flushing of log entries.
    /// </summary>
    /// <param name="logEntries">The log entries.</param>
    /// <returns>
    /// This is where subclasses perform their final writing to their log medium.
    /// </returns>
    protected abstract Task HandleFlushingOfLogEntriesAsync(LogEntry[] logEntries);

    /// <summary>
    /// Enqueues the log entry.
    /// </summary>
    /// <param name="applicationName">The name of the application.</param>
    /// <param name="logEntry">The log entry.</param>
    /// <param name="teamResponsible">Team responsible for this logging</param>
    protected void EnqueueLogEntry(string applicationName, LogEntry logEntry, string teamResponsible = null)
    {
        if (this.ContainsLoggingLevel(logEntry.Level))
        {
            try
            {
                logEntry.AppName = applicationName;

                if (teamResponsible != null)
                {
                    logEntry.Team = teamResponsible;
                }

                this.Queue.Enqueue(logEntry);
                // With no timer, each enqueue writes synchronously, blocking the caller until the
                // batch and its retries finish.
                if (this.FlushIntervalSeconds == 0)
                {
                    this.Persist();
                }
            }
            catch (Exception ex)
            {
                // Write failures are reported to the console only, so logging never throws into
                // the caller.
                Console.WriteLine(ex.Message);
            }
        }
    }

    /// <summary>
    /// Flushes the log entries.
    /// </summary>
    /// <param name="state">The state.</param>
    protected void FlushLogEntries(object state)
    {
        // The timer will continue to write to the log after any/all tasks have been dispersed
        // therefore we need to manage this on this end
        this.FlushTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        // Asynchronously "fire and forget" to preserve resources and not hold up the caller
        _ = Task.Run(this.WriteLogEntriesAsync);
    }

    /// <summary>
    /// Persists the queued items immediately.
    /// </summary>
    protected void Persist()
    {
        // temporarily stop the timer so that this call and the timer calls do not collide.
        this.FlushTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        // write log entries
        WriteLogEntriesAsync().GetAwaiter().GetResult();
    }

    /// <summary>
    /// Persists the queued items immediately asynchronously.
    /// </summary>
    protected async Task PersistAsync()
    {
        // temporarily stop the timer so that this call and the timer calls do not collide.
        this.FlushTimer?.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);

        // write log entries
        await WriteLogEntriesAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Writes the log entries.
    /// </summary>
    /// <returns> A task.</returns>
    private async Task WriteLogEntriesAsync()
    {
        LogEntry[] logEntries = null; // Keep an intermediate array for exception handling

        try
        {
            // Check the queue before we go any further this
            if (this.Queue == null || this.Queue.IsEmpty)
            {
                // Bail out if the queue is empty
                return;
            }

            // Create a batch array for a maximum of 2.1 billion log entries, but it's unlikely the
            // queue will ever hit this max amount so we'll manage the queue size below.
            var maxSize = Math.Min(this.Queue.Count, MaxLength);
            // The batch is sized from a count taken before dequeuing; if another writer drains
            // entries first, the array is trimmed to the entries actually taken.
            logEntries = new LogEntry[maxSize];
            var count = 0;

            // Now fill batch array
            for (var i = 0; i < maxSize; i++)
            {
                // Entries enqueued after the count was taken wait for the next flush.
                if (this.Queue.TryDequeue(out var logEntry))
                {
                    logEntries[count++] = logEntry;
                }
            }

            if (count < maxSize)
            {
                Array.Resize(ref logEntries, count);
            }

            if (count == 0)
            {
                return;
            }

            // Retry strategies are pooled so each flush reuses one instead of creating a new one
            // and subscribing its handler again.
            var retry = Allocate();

            try
            {
                await retry.ExecuteActionWithTraceAsync(async () => { await this.HandleFlushingOfLogEntriesAsync(logEntries).ConfigureAwait(false); })
                    .ConfigureAwait(false);
            }
            finally
            {
                // Returned to the pool even when all retries fail.
                Free(retry);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);

            try
            {
                // Subscribers get the batch that was dequeued and is now lost from the queue; it
                // is null if the failure happened before the array existed.
                this.OnException?.Invoke(ex, logEntries);
            }
            catch (Exception ex2)
            {
                Console.WriteLine(ex2);
            }
        }
        finally
        {
            // Rearming here, after every outcome, restarts the one-shot timer even when the write
            // failed or the queue was empty.
            this.FlushTimer?.Change(TimeSpan.FromSeconds(this.FlushIntervalSeconds), Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>
    /// Returns an object from the pool, or creates a new one if none exist
    /// </summary>
    /// <returns>A retry strategy.</returns>
    protected RandomIntervalRetryStrategy Allocate()
    {
        if (this._retryObjectPool.TryDequeue(out RandomIntervalRetryStrategy entity))
        {
            return entity;
        }

        // New strategies get a handler that reports each retry to the console before its delay.
        var retryStrategy = new RandomIntervalRetryStrategy(false, 10, 100, 5000);

        retryStrategy.OnRetryBeforeDelay += (sender, args) =>
            Console.WriteLine(
                new Exception(
                    $"{args.CallerMemberName} failed. Retry:{args.CurrentRetryCount}, {args.CallerFilePath}, {args.CallerLineNumber}",
                    args.LastException));

        return retryStrategy;
    }

    /// <summary>
    /// Returns an object back to the pool
    /// </summary>
    /// <param name="retryStrategy">The retry strategy to return.</param>
    protected void Free(RandomIntervalRetryStrategy retryStrategy)
    {
        this._retryObjectPool?.Enqueue(retryStrategy);
    }
}

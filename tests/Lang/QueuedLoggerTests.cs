/*
 * Tests QueuedLoggerBase through two subclasses: ListLogger, which writes to a list and can fail
 * its first batches, and ConcurrentLogger, which flushes on every enqueue. Most tests go through
 * the static Logger after Logger.Configure, so each replaces the logger set by the previous one.
 * Entries are queued until a flush, failed batches are retried by the pooled strategy and handed
 * to OnException once retries run out, and levels decide which entries are queued at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Core.Logging;
using TalsaTix.Core.Retries;
using Xunit;

namespace Tests.Lang;

public class QueuedLoggerTests
{
    // A logger medium as a host would write one; the pool is seeded with a fast strategy.
    sealed class ListLogger : QueuedLoggerBase, ILogger
    {
        public readonly List<LogEntry> Written = new();
        public int Failures, Retries;
        public ListLogger(string[] levels, int retryCount = 10) : base(levels, 60)
        {
            var s = new RandomIntervalRetryStrategy(false, retryCount, 1, 2);
            // Counts each retry, which the tests compare with the failures they set.
            s.OnRetryBeforeDelay += (_, _) => Retries++;
            Free(s);
        }
        public string ApplicationName { get; set; } = "app";
        public void Flush() => Persist();
        public Task FlushAsync() => PersistAsync();
        public void Log(LogEntry logEntry) => EnqueueLogEntry(ApplicationName, logEntry);
        protected override Task HandleFlushingOfLogEntriesAsync(LogEntry[] logEntries)
        {
            // With Failures = 2 the first two calls throw (2 to 1, 1 to 0) and the third writes,
            // leaving Failures at -1.
            if (Failures-- > 0) throw new InvalidOperationException("medium down");
            Written.AddRange(logEntries);
            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task QueuesThenFlushesThroughRetry()
    {
        var log = new ListLogger(new[] { LoggingLevel.Debug, LoggingLevel.Information }) { Failures = 2 };
        Logger.Configure(log);
        Logger.LogInformation("one");
        Logger.LogDebug("two");
        // Production is not among the configured levels, so this entry is not queued.
        Logger.LogProduction("dropped");
        // Nothing reaches the medium before a flush.
        Assert.Empty(log.Written);
        await Logger.FlushAsync();
        Assert.Equal(new[] { "one", "two" }, log.Written.Select(e => e.Text));
        // Two failed attempts cause two retries before the third attempt succeeds.
        Assert.Equal(2, log.Retries);
        Assert.All(log.Written, e => Assert.Equal("app", e.AppName));
    }

    [Fact]
    public void TimedOperationLogsElapsedTime()
    {
        var log = new ListLogger(new[] { LoggingLevel.Debug });
        Logger.Configure(log);
        // Disposing the timer logs the calling member's name and the elapsed milliseconds, at
        // least the 20 ms slept.
        using (new LogTimedOperation()) System.Threading.Thread.Sleep(20);
        Logger.Flush();
        var e = Assert.Single(log.Written);
        var m = System.Text.RegularExpressions.Regex.Match(e.Text, @"^TimedOperationLogsElapsedTime in (\d+) ms$");
        Assert.True(m.Success, e.Text);
        // The upper bound leaves room for a slow machine.
        Assert.InRange(long.Parse(m.Groups[1].Value), 20, 5000);
        Assert.Equal(LoggingLevel.Debug, e.Level);
        Assert.Equal("TimedOperationLogsElapsedTime", e.Member);
    }

    // Entries written by a logger flushing on every enqueue (interval 0), from several threads.
    sealed class ConcurrentLogger : QueuedLoggerBase
    {
        public int Written, Nulls;
        public ConcurrentLogger() : base(new[] { LoggingLevel.Information }, 0) { }
        public void Log(LogEntry logEntry) => EnqueueLogEntry("app", logEntry);
        protected override Task HandleFlushingOfLogEntriesAsync(LogEntry[] logEntries)
        {
            foreach (var e in logEntries)
                if (e == null) System.Threading.Interlocked.Increment(ref Nulls);
                else System.Threading.Interlocked.Increment(ref Written);
            return Task.CompletedTask;
        }
    }

    [Fact]
    public void OverlappingFlushesPassOnlyTakenEntries()
    {
        var log = new ConcurrentLogger();
        Parallel.For(0, 8, _ =>
        {
            // Eight workers times 5000 entries give the 40000 checked below.
            for (var i = 0; i < 5000; i++) log.Log(new LogEntry(LoggingLevel.Information, "x", "m"));
        });
        // No null slots means each flushed batch held only entries it had taken from the queue.
        Assert.Equal(0, log.Nulls);
        Assert.Equal(40000, log.Written);
    }

    [Fact]
    public void FailedBatchGoesToOnException()
    {
        // One retry against five failures means the batch is never written and goes to
        // OnException.
        var log = new ListLogger(null, retryCount: 1) { Failures = 5 };
        LogEntry[] lost = null;
        log.OnException += (_, batch) => lost = batch;
        Logger.Configure(log);
        Logger.LogException(new Exception("boom"));
        Logger.Flush();
        Assert.Empty(log.Written);
        Assert.Equal(1, log.Retries);
        Assert.StartsWith(LogEntry.ExceptionLogEntryPrefix, Assert.Single(lost).Text);
    }

    [Fact]
    public void LevelRules()
    {
        var log = new ListLogger(null);
        // With null levels Production and Exception are enabled but Debug is not.
        Assert.True(log.ContainsLoggingLevel(LoggingLevel.Production));
        Assert.True(log.ContainsLoggingLevel(LoggingLevel.Exception));
        Assert.False(log.ContainsLoggingLevel(LoggingLevel.Debug));
        log.ConfigureLoggingLevels(new[] { LoggingLevel.Debug });
        Assert.False(log.ContainsLoggingLevel(LoggingLevel.Production));
        // Exception stays enabled even when the configured list leaves it out.
        Assert.True(log.ContainsLoggingLevel(LoggingLevel.Exception));
        Assert.Throws<ArgumentNullException>(() => Logger.Configure(Array.Empty<ILogger>()));
    }
}

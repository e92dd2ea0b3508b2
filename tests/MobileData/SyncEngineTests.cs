/*
 * Exercises the mobile sync engine through a fresh MobileDataHost. Records are queued by source
 * and record id through ISyncHelper and a sync is triggered. Fake runners registered in sync maps
 * log each call and decide whether it succeeded. Start builds the database with the SyncCache
 * table, registers the maps and then starts the service; tests then poll the store or HasSynced
 * with WaitUntil before asserting. The cases cover priority order, retry limits, sequential versus
 * parallel maps, recovery at startup and on a context update, requeueing, map validation, and
 * converter errors raised by NetworkBoundResponse.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Data.Exceptions;
using ValroLio.Mobile.Data.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Synchronization;
using ValroLio.Mobile.Data.Network;
using ValroLio.Mobile.Data.Synchronization;
using ValroLio.Reactive.Interfaces;
using Xunit;

namespace Tests.MobileData;

[Collection("MobileData")]
public class SyncEngineTests : IDisposable
{
    /// <summary>
    /// Fake ISyncRunner that logs every ExecuteAsync call with the record's source and id before
    /// the supplied delegate produces the SyncResult, so a call is logged even when the delegate
    /// throws or waits.
    /// </summary>
    private sealed class Runner(Func<ISyncCache, Task<SyncResult>> run) : ISyncRunner
    {
        /// <summary>
        /// A concurrent queue because parallel maps may call ExecuteAsync from several tasks at
        /// once; its enumeration order is the call order the tests compare against.
        /// </summary>
        public readonly ConcurrentQueue<(string Source, long RecordId)> Calls = new();
        public Task<SyncResult> ExecuteAsync(ISyncCache item)
        {
            Calls.Enqueue((item.Source, item.RecordId));
            return run(item);
        }
    }

    /// <summary>
    /// Runner whose every call succeeds at once.
    /// </summary>
    private static Runner Succeeding() => new(_ => Task.FromResult(new SyncResult { Success = true }));

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own host, helper and
    /// store, released in Dispose.
    /// </summary>
    private readonly MobileDataHost _host = new();
    private readonly ISyncHelper _helper;
    private readonly ISyncStore<SyncCache> _store;

    public SyncEngineTests()
    {
        _helper = _host.Get<ISyncHelper>();
        _store = _host.Get<ISyncStore<SyncCache>>();
    }

    public void Dispose() => _host.Dispose();

    /// <summary>
    /// Builds the database with the SyncCache table, registers each map, and starts the sync
    /// service only after all maps are in place.
    /// </summary>
    private async Task Start(params SyncMap[] maps)
    {
        await _host.App.ConfigureDatabase().AddTable<SyncCache>().Build();
        var builder = _host.App.ConfigureSyncMap();
        foreach (var map in maps)
        {
            builder.AddMap(map);
        }
        _host.Get<ISyncDataService>().StartService();
    }

    private Task<bool> Synced(long syncId) => _helper.HasSynced(syncId);

    [Fact]
    public async Task QueuedItemsGoToTheirRunnerByPriorityAndSuccessClearsThem()
    {
        var runner = Succeeding();
        // High is queued second but has the smaller Priority number, so it is expected to run
        // first.
        await Start(new SyncMap { Source = "Low", Priority = 2, Runner = runner },
                    new SyncMap { Source = "High", Priority = 1, Runner = runner });
        var low = await _helper.Queue("Low", 7);
        var high = await _helper.Queue("High", 8);

        _helper.TriggerSync();
        await MobileDataHost.WaitUntil(async () => await Synced(low) && await Synced(high));

        // The call order (High, 8) then (Low, 7) shows that priority 1 ran before priority 2, and
        // success leaves nothing ready to sync.
        Assert.Equal([("High", 8L), ("Low", 7L)], runner.Calls);
        Assert.Empty(await _store.SelectReadyToSyncAsync());
        Assert.True(await _helper.HasSynced("Low", 7));
        // Ids with no record are left out of the result: 9 was never queued, so only 8 appears.
        Assert.Equal(new Dictionary<long, bool> { [8] = true }, await _helper.HasSynced("High", [8, 9]));
    }

    [Fact]
    public async Task FailureIsRetriedUpToMaxRetryThenOnlyByARetryRun()
    {
        // Every call throws, so each attempt fails and the exception message is recorded as
        // LastStatus.
        var runner = new Runner(_ => throw new InvalidOperationException("api down"));
        await Start(new SyncMap { Source = "Doc", Priority = 1, MaxRetry = 2, Parallel = true, Runner = runner });
        var id = await _helper.Queue("Doc", 1);

        // Two triggered runs raise Retry to 1 and then to 2, which reaches MaxRetry.
        for (var attempt = 1; attempt <= 2; attempt++)
        {
            _helper.TriggerSync();
            await MobileDataHost.WaitUntil(async () => (await _store.SelectByIdAsync(id)).Retry == attempt);
        }
        // At the limit a plain trigger is expected to skip the record; only the retry run makes a
        // third call, giving Retry 3 and three calls in all.
        _helper.TriggerSync();
        _helper.TriggerSync(retry: true);
        await MobileDataHost.WaitUntil(async () => (await _store.SelectByIdAsync(id)).Retry == 3);

        var record = await _store.SelectByIdAsync(id);
        Assert.Equal(3, runner.Calls.Count);
        Assert.Equal("api down", record.LastStatus);
        // After the failures the record is neither synced nor left in progress.
        Assert.False(record.Synced || record.InProgress);
    }

    [Fact]
    public async Task SequentialMapRunsOneAtATimeWhileParallelMapOverlaps()
    {
        int running = 0, maxRunning = 0;
        // Counts how many Media calls are running at once; the 30 ms delay keeps each call open
        // long enough for any overlap to show in maxRunning.
        var sequential = new Runner(async _ =>
        {
            var now = Interlocked.Increment(ref running);
            InterlockedMax(ref maxRunning, now);
            await Task.Delay(30);
            Interlocked.Decrement(ref running);
            return new SyncResult { Success = true };
        });
        // Each Result call signals, then waits up to five seconds for the other; the wait returns
        // true at once only when both calls are inside together, so a prompt success needs the two
        // calls to overlap.
        var bothIn = new CountdownEvent(2);
        var parallel = new Runner(_ =>
        {
            bothIn.Signal();
            return Task.FromResult(new SyncResult { Success = bothIn.Wait(TimeSpan.FromSeconds(5)) });
        });
        await Start(new SyncMap { Source = "Media", Priority = 1, Parallel = false, Runner = sequential },
                    new SyncMap { Source = "Result", Priority = 1, Parallel = true, Runner = parallel });
        var ids = new List<long>();
        for (var i = 1; i <= 3; i++) ids.Add(await _helper.Queue("Media", i));
        for (var i = 1; i <= 2; i++) ids.Add(await _helper.Queue("Result", i));

        _helper.TriggerSync();
        // Waits until all five records, three Media and two Result, read as synced.
        await MobileDataHost.WaitUntil(async () => (await _store.SelectBySyncedAsync(true)).Count == ids.Count);

        // A peak of 1 means no two Media calls overlapped, and they ran in queue order 1, 2, 3.
        Assert.Equal(1, maxRunning);
        Assert.Equal([1L, 2, 3], runner(sequential));
        static IEnumerable<long> runner(Runner r) => r.Calls.Select(c => c.RecordId);
    }

    /// <summary>
    /// Lock-free raise of target to value: the loop stops once target is already at least value or
    /// the compare-exchange swaps from the value just read. For target 1 and value 2, seen is 1 and
    /// the swap to 2 succeeds; if another thread had written 3 first, 3 &lt; 2 is false and nothing
    /// changes.
    /// </summary>
    private static void InterlockedMax(ref int target, int value)
    {
        int seen;
        while ((seen = target) < value && Interlocked.CompareExchange(ref target, value, seen) != seen) { }
    }

    [Fact]
    public async Task StartupResetsInterruptedItemsAndSyncResumesWhenContextSaysConnected()
    {
        var runner = Succeeding();
        await _host.App.ConfigureDatabase().Build();
        _host.App.ConfigureSyncMap().AddMap(new SyncMap { Source = "Doc", Priority = 1, Runner = runner });
        _host.Get<ISubscriptionManager>().ActivateSubscriptions(CancellationToken.None);
        // The service has not started yet, so this record stays queued and reads as in progress,
        // as if a sync had been cut off.
        var interrupted = await _helper.Queue("Doc", 1);
        Assert.True(await _helper.InProgress("Doc", 1));

        // Starting with startup: true is expected to reset the in-progress record and sync it.
        _host.Get<ISyncDataService>().StartService(startup: true);
        await MobileDataHost.WaitUntil(() => Synced(interrupted));

        var waiting = await _helper.Queue("Doc", 2);
        var mediator = _host.Get<IMediator>();
        // With the second flag false the new record is still unsynced after 100 ms; publishing it
        // as true lets the sync go ahead.
        await mediator.PublishAsync(new CoreContextUpdateMessage(true, false));
        await Task.Delay(100);
        Assert.False(await Synced(waiting));

        await mediator.PublishAsync(new CoreContextUpdateMessage(true, true));
        await MobileDataHost.WaitUntil(() => Synced(waiting));
        // Both records went through the same runner, in queue order.
        Assert.Equal([1L, 2], runner.Calls.Select(c => c.RecordId));
    }

    [Fact]
    public async Task ARecordQueuedAgainAfterItSyncedReadsAsNotSynced()
    {
        await Start(new SyncMap { Source = "Doc", Priority = 1, Runner = Succeeding() });
        var first = await _helper.Queue("Doc", 1);
        _helper.TriggerSync();
        await MobileDataHost.WaitUntil(() => Synced(first));

        // Queuing the same source and id again after a successful sync makes the record read as
        // not synced.
        await _helper.Queue("Doc", 1);
        Assert.Equal(new Dictionary<long, bool> { [1] = false }, await _helper.HasSynced("Doc", [1]));
    }

    [Fact]
    public async Task SyncMapRejectsDuplicateSourceAndQueueRejectsUnmappedSource()
    {
        await Start(new SyncMap { Source = "Doc", Priority = 1, Runner = Succeeding() });

        // A second map for a source that already has one throws, even with a different priority.
        Assert.Throws<DuplicateMapExeption>(() => _host.App.ConfigureSyncMap().AddMap(new SyncMap { Source = "Doc", Priority = 2 }));
        await Assert.ThrowsAsync<InvalidDataException>(() => _helper.Queue("Unknown", 1));
        // The first map's priority is kept.
        Assert.Equal(1, _host.Get<ISyncMapper>().PriorityBySource("Doc"));
        // A record that was never queued reports no success.
        Assert.False(await _helper.Success("Doc", 99));
    }

    [Fact]
    public async Task AConverterThatThrowsInASentRecordIsReportedThroughExceptionRaised()
    {
        // One response per converter: the first throws while converting from the model, the second
        // while converting to the source.
        foreach (var response in new[]
        {
            new NetworkResponse<string, string, string> { FromModelConverter = _ => throw new FormatException("model"), ToSourceConverter = d => d },
            new NetworkResponse<string, string, string> { FromModelConverter = d => d, ToSourceConverter = _ => throw new FormatException("source") },
        })
        {
            // The endpoint echoes its input and saving returns 0, so only the throwing converter
            // can fail.
            response.ApiEndPoint = Task.FromResult;
            response.SaveToDatabase = _ => Task.FromResult(0L);
            // TrySetResult keeps the first exception raised, and WaitAsync fails the test after
            // five seconds instead of hanging when none is raised.
            var raised = new TaskCompletionSource<Exception>();
            var bound = new NetworkBoundResponse<string, string, string>();
            bound.ExceptionRaised += (_, e) => raised.TrySetResult(e.ExceptionThrown);
            bound.SendData(response, "record");
            Assert.IsType<FormatException>(await raised.Task.WaitAsync(TimeSpan.FromSeconds(5)));
        }
    }
}

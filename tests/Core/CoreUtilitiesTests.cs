/*
 * Checks the shared core utilities one fact at a time: the in-memory caches and duplicate tracker,
 * the batch producer and batching helpers, the event-driven counter, the attribute-based
 * validator, the dictionary repository keyed by property values, the concurrent priority queue,
 * the IMEI attribute and the async signalling helpers. Each fact builds and disposes its own
 * instances, so nothing is shared between facts. The nested Shift entity carries the validation
 * attributes and the id properties that the validator and repository facts rely on.
 */
using System.Collections.Concurrent;
using TalsaTix.Core;
using TalsaTix.Core.Batching;
using TalsaTix.Core.Caching;
using TalsaTix.Core.Counters;
using TalsaTix.Core.DataAccess;
using TalsaTix.Core.Validation;
using Xunit;

namespace Tests.Core;

public class CoreUtilitiesTests
{
    /// <summary>
    /// Entity for the validator and repository facts: Name is required, To must be later than From,
    /// NameIsShort is run as a function rule, and Org plus Id serve as the repository key.
    /// </summary>
    public class Shift
    {
        public int Org { get; set; }
        public int Id { get; set; }
        [Required] public string Name { get; set; }
        public DateTime From { get; set; }
        [GreaterThanField(nameof(From))] public DateTime To { get; set; }
        /// <summary>
        /// A null name passes this rule, so a missing name is reported only by Required; names of
        /// 10 or more characters fail, e.g. "much too long" has 13.
        /// </summary>
        [ValidationFunction] public bool NameIsShort() => Name == null || Name.Length < 10;
    }

    [Fact]
    public async Task CachesFetchOnceUpdateConditionallyAndSpotDuplicates()
    {
        using var cache = new ObjectMemoryCacheSlim<string, string>(TimeSpan.FromMinutes(1));
        var fetches = 0;
        // Eight parallel callers ask for the same missing key, and each fetch sleeps 50 ms so the
        // calls overlap; the count proves the factory ran only once while the others waited for
        // its value.
        Parallel.For(0, 8, i => cache.TryGetWithFetch("k", () => { Interlocked.Increment(ref fetches); Thread.Sleep(50); return "v"; }, out _));
        Assert.Equal(1, fetches);
        // The key already holds "v", so the cached value is returned and this fetch function's
        // "other" is ignored.
        Assert.Equal("v", await cache.GetOrFetchAsync("k", () => Task.FromResult("other")));
        // The predicate gets the old and new value; returning false leaves "v" in place, while the
        // next call returns true and stores "w".
        cache.AddOrUpdateIf("k", "w", (old, value) => false);
        Assert.True(cache.TryGet("k", out var kept) && kept == "v");
        cache.AddOrUpdateIf("k", "w", (old, value) => true);
        Assert.True(cache.TryGet("k", out var updated) && updated == "w");

        // The single type-parameter cache is used as a set of keys with a lifetime, so AddOrUpdate
        // takes only the key.
        using var keys = new ObjectMemoryCacheSlim<int>(TimeSpan.FromMinutes(1));
        keys.AddOrUpdate(3);
        Assert.Equal(new[] { 3 }, keys.ToArray());
        keys.Remove(3);
        Assert.True(keys.IsEmpty);

        var duplicates = new DuplicateCache(TimeSpan.FromMinutes(1));
        // The first sighting of 7 is recorded and reported as new; the second within the lifetime
        // is reported as a duplicate.
        Assert.False(duplicates.IsDuplicate(7));
        Assert.True(duplicates.IsDuplicate(7));
        duplicates.Dispose();
    }

    [Fact]
    public async Task CacheWithMaxLifetimeKeepsEntries()
    {
        // A lifetime of TimeSpan.MaxValue must not overflow into an early expiry; the 4 second
        // wait gives any expiry sweep time to run before the entry is checked.
        using var cache = new ObjectMemoryCacheSlim<string, object>(TimeSpan.MaxValue);
        cache.AddOrUpdate("k", "v");
        await Task.Delay(TimeSpan.FromSeconds(4));
        Assert.True(cache.Contains("k"));
    }

    [Fact]
    public async Task BatchesAreFullThenFlushedPartial()
    {
        // Batches hold at most 3 items, and a partial batch is released after 50 ms: 7 items give
        // [1,2,3], [4,5,6] and then [7] once the interval passes.
        using var producer = new BatchProducer<int>(3, TimeSpan.FromMilliseconds(50));
        for (var i = 1; i <= 7; i++) Assert.True(producer.Add(i));
        // GetNextBatch can block while waiting for items, so it runs on a pool thread and
        // WaitAsync limits the whole read to 5 seconds.
        var batches = await Task.Run(() => producer.GetNextBatch().Take(3).ToList()).WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 4, 5, 6 }, new[] { 7 } }, batches);

        // Batch splits in order with a smaller last batch: 5 items in twos give 2, 2 and 1.
        Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 5 } }, Enumerable.Range(1, 5).Batch(2).ToArray());
        var iterator = new BatchIterator<int>(2);
        foreach (var i in Enumerable.Range(1, 4)) iterator.Add(i);
        // Four items added with a batch size of 2 fill exactly 2 batches.
        Assert.Equal(2, iterator.BatchCount);
    }

    [Fact]
    public async Task CounterFlushesTotalsPerItem()
    {
        var counter = new Counter();
        var flushed = new ConcurrentDictionary<string, int>();
        var done = new TaskCompletionSource();
        // The handler runs once per group and item on flush and may run on another thread, hence
        // the concurrent dictionary; the task completes once both items have been reported.
        counter.OnFlush += (_, e) =>
        {
            flushed[e.GroupName + "|" + e.ItemName] = e.Count;
            if (flushed.Count == 2) done.TrySetResult();
        };
        counter.Count("g", "a");
        counter.Count("g", "a");
        // One call can add more than one, so "b" totals 5 while "a" totals 2 from two single
        // counts.
        counter.Count("g", "b", 5);
        counter.Flush();
        await done.Task.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(2, flushed["g|a"]);
        Assert.Equal(5, flushed["g|b"]);
    }

    [Fact]
    public void ValidatorRunsPropertyDependentAndFunctionRules()
    {
        var day = new DateTime(2024, 1, 1);
        Validator.ValidateEntity(new Shift { Name = "a", From = day, To = day.AddHours(1) });

        // With no name and To equal to From, both failures go into one exception message; equal
        // times fail because To has to be strictly greater.
        var ex = Assert.Throws<ValidationException>(() => Validator.ValidateEntity(new Shift { From = day, To = day }));
        Assert.Contains("Name should contain a non-null", ex.Message);
        Assert.Contains("To should be null, empty, or contain a value that is greater than From", ex.Message);

        // In a list, the first entity is valid and the second fails only the function rule, so the
        // message is exactly that rule's failure text.
        ex = Assert.Throws<ValidationException>(() => Validator.ValidateEntities(new List<Shift>
        {
            new() { Name = "a", From = day, To = day.AddHours(1) },
            new() { Name = "much too long", From = day, To = day.AddHours(1) }
        }));
        Assert.Equal("NameIsShort did not return true.", ex.Message);
    }

    [Fact]
    public async Task DictionaryRepositoryKeysByIdProperties()
    {
        // A key property name that the entity lacks is rejected when the repository is built.
        Assert.Throws<ArgumentException>(() => new DictionaryRepository<Shift, string>(new[] { "Org", "Missing" }));
        var repository = new DictionaryRepository<Shift, string>(new[] { "Org", "Id" });
        var shift = new Shift { Org = 1, Id = 2 };
        await repository.AddAsync(shift);
        // The key joins the id property values with colons in the order given: Org 1 and Id 2 give
        // "1:2".
        Assert.True(await repository.ExistsAsync("1:2"));
        Assert.Same(shift, await repository.GetAsync("1:2"));
        await repository.DeleteAsync("1:2");
        // Get on a deleted key returns null rather than throwing.
        Assert.Null(await repository.GetAsync("1:2"));
    }

    [Fact]
    public void PriorityQueueKeepsDefaultValuedItems()
    {
        // The items include 0, which is default(int), to show that such values are stored and not
        // treated as empty slots.
        var queue = new ConcurrentPriorityQueue<int>();
        queue.Enqueue(2);
        queue.Enqueue(0);
        // The predicate picks out the 0 even though 2 was queued first.
        Assert.True(queue.TryDequeue(out var first, i => i == 0));
        Assert.Equal(0, first);
        queue.Enqueue(0);
        // The re-queued 0 is kept and ToArray lists it ahead of 2.
        Assert.Equal(new[] { 0, 2 }, queue.ToArray());
    }

    [Fact]
    public void ImeiWithLeadingSpaceIsInvalid()
    {
        // Fifteen digits pass, while a leading space with only 14 digits after it fails.
        Assert.True(new ImeiAttribute().IsValid(typeof(string), "490154203237518"));
        Assert.False(new ImeiAttribute().IsValid(typeof(string), " 49015420323751"));
    }

    [Fact]
    public async Task ConcurrencyHelpersWaitSignalAndRelease()
    {
        var resetEvent = new AsyncManualResetEvent();
        // Waiting with a timeout on an unset event ends after the timeout without setting it.
        await resetEvent.WaitAsync(TimeSpan.FromMilliseconds(20));
        Assert.False(resetEvent.IsSet);
        // The waiter is started before Set so that Set has to release a pending wait.
        var waiting = resetEvent.WaitAsync();
        resetEvent.Set();
        await waiting.WaitAsync(TimeSpan.FromSeconds(5));
        resetEvent.Reset();
        Assert.False(resetEvent.IsSet);

        var semaphore = new SemaphoreSlim(1);
        // AcquireAsync takes the one slot and returns a disposable that gives it back, so the
        // count is 0 inside the block and 1 after it.
        using (await semaphore.AcquireAsync())
            Assert.Equal(0, semaphore.CurrentCount);
        Assert.Equal(1, semaphore.CurrentCount);

        var signals = new Signals(TimeSpan.FromSeconds(5));
        using var signal = signals.Get("k");
        _ = Task.Delay(20).ContinueWith(_ => signals.Release("k"));
        var started = DateTime.UtcNow;
        Assert.True(await signal.WaitAsync(TimeSpan.FromMilliseconds(150)));
        Assert.True(DateTime.UtcNow - started >= TimeSpan.FromMilliseconds(140));
        // Once released, the signal reports true at once even with a zero timeout.
        Assert.True(signal.Wait(TimeSpan.Zero));

        // A signal that is never released reports false from both the async and blocking wait when
        // asked with a zero timeout.
        var shortSignals = new Signals(TimeSpan.FromMilliseconds(30));
        using var unreleased = shortSignals.Get("x");
        Assert.False(await unreleased.WaitAsync(TimeSpan.Zero));
        Assert.False(unreleased.Wait(TimeSpan.Zero));
    }
}

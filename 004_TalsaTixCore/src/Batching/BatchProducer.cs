/*
 * Groups items fed by concurrent producers into arrays of up to BatchSize for a single consumer
 * that enumerates GetNextBatch or the ProcessParallel wrappers. A one-shot timer pushes default(T)
 * into the shared BlockingCollection as a flush marker. A partly filled batch is therefore emitted
 * once no Add has re-armed the timer for FlushInterval. Because default(T) doubles as that marker,
 * an item equal to default is never batched. Stop enqueues a final marker and completes adding,
 * after which adds return false and enumeration ends.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace TalsaTix.Core.Batching
{
    public sealed class BatchProducer<T> : IDisposable
    {
        public int BatchSize { get; }
        static readonly TimeSpan InitialDelay = TimeSpan.FromMilliseconds(100);
        static readonly TimeSpan MaxDelay = TimeSpan.FromSeconds(1);
        static readonly TimeSpan MaxDuration = TimeSpan.FromMinutes(30);
        /// <summary>
        /// Unbounded queue shared by producers, the flush timer and the consuming enumerator;
        /// capacity limits are applied per call in AddAsync instead.
        /// </summary>
        readonly BlockingCollection<T> _producer = new BlockingCollection<T>();
        readonly Timer _flushTimer;
        readonly TimeSpan _flushInterval;
        private bool _disposed;

        public TimeSpan FlushInterval => _flushInterval;
        public bool IsStopped
        {
            get
            {
                try
                {
                    // After Dispose the collection throws ObjectDisposedException, which is
                    // reported as stopped.
                    return _producer.IsAddingCompleted;
                }
                catch (ObjectDisposedException)
                {
                    return true;
                }
            }
        }

        public int Count
        {
            get
            {
                try
                {
                    return _producer.Count;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public BatchProducer(int batchSize = 50, TimeSpan? flushInterval = default)
        {
            BatchSize = batchSize;
            _flushInterval = flushInterval ?? TimeSpan.FromMilliseconds(500);
            // Starts as one-shot because the period is infinite, so Flush and AddAsync re-arm it
            // by hand.
            _flushTimer = NonCapturingTimer.Create(
                Flush,
                default,
                _flushInterval,
                Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            if (!IsStopped)
            {
                // The marker is added before CompleteAdding because Add throws once adding is
                // completed.
                _producer.Add(default);
                _producer.CompleteAdding();
                // Disables the timer so Flush does not re-arm it.
                _flushTimer.Change(-1, -1);
            }
        }

        public bool Add(T item) => Add(item, int.MaxValue);
        public Task<bool> AddAsync(T item) => AddAsync(item, int.MaxValue);
        /// <summary>
        /// Blocks the caller until the async path finishes, including any capacity wait.
        /// </summary>
        public bool Add(T item, int boundedCapacity) => AddAsync(item, boundedCapacity).GetAwaiter().GetResult();

        public async Task<bool> AddAsync(T item, int boundedCapacity)
        {
            try
            {
                if (_producer.IsAddingCompleted)
                {
                    return false;
                }

                // Waits only when Count already exceeds the limit, so with boundedCapacity 10 an
                // add at Count 10 succeeds and the queue reaches 11 before the next add waits.
                if (_producer.Count > boundedCapacity)
                {
                    await BlockOnBoundedCapacityReachedAsync(boundedCapacity).ConfigureAwait(false);
                }

                // Pushes the next flush out to a full interval from now, so steady adds hold back
                // a partial batch until it fills or adding pauses.
                _flushTimer.Change(_flushInterval, Timeout.InfiniteTimeSpan);
                return _producer.TryAdd(item);
            }
            catch
            {
                // The timeout thrown by the capacity wait and any disposal error end up here and
                // become false.
                return false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task BlockOnBoundedCapacityReachedAsync(int boundedCapacity)
        {
            // Stops flushing while waiting, so the consumer drains only full batches; AddAsync
            // re-arms the timer once the wait ends.
            _flushTimer.Change(-1, -1);

            var totalDelay = TimeSpan.Zero;
            var iterationDelay = InitialDelay;

            while (_producer.Count > boundedCapacity && !_producer.IsAddingCompleted)
            {
                // Once more than MaxDuration of delay has accumulated the wait throws, which
                // AddAsync turns into false.
                if (totalDelay > MaxDuration)
                {
                    ThrowHelper();
                }

                await Task.Delay(iterationDelay).ConfigureAwait(false);

                // DoublingDelay is given MaxDelay as its limit, and the resulting delay is what
                // counts toward totalDelay.
                iterationDelay = iterationDelay.DoublingDelay(MaxDelay);
                totalDelay = totalDelay.Add(iterationDelay);
            }
        }

        public IEnumerable<T[]> GetNextBatch()
        {
            T[]? bucket = null;
            var count = 0;
            // Blocks until an item arrives, or ends once adding is completed and the queue is
            // empty.
            foreach (var i in _producer.GetConsumingEnumerable())
            {
                if (IsStopped)
                {
                    break;
                }

                // A flush marker emits a trimmed copy of the partial bucket; for example, with
                // BatchSize 50 and 20 items buffered, a 20-element array is yielded.
                if (EqualityComparer<T>.Default.Equals(i, default))
                {
                    if (bucket is not null)
                    {
                        yield return CreateBatch(ref bucket, ref count);
                    }

                    if (IsStopped)
                    {
                        yield break;
                    }
                    continue;
                }

                bucket ??= new T[BatchSize];
                bucket[count++] = i;

                if (count == BatchSize)
                {
                    // A full bucket is yielded as is, without copying, and a fresh array is
                    // started for the next batch.
                    yield return bucket;
                    bucket = default;
                    count = 0;
                }

                if (IsStopped)
                {
                    break;
                }
            }

            // Leftovers are emitted trimmed when the loop breaks on stop or the collection
            // completes.
            if (bucket is not null)
            {
                yield return CreateBatch(ref bucket, ref count);
            }
        }

        /// <summary>
        /// Copies the first count entries into an exactly sized array and resets the caller's
        /// bucket and counter so the next item starts a new array.
        /// </summary>
        static T[] CreateBatch(ref T[] bucket, ref int count)
        {
            var newBatch = new T[count];
            Array.Copy(bucket, newBatch, count);
            bucket = default;
            count = 0;
            return newBatch;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ThrowHelper()
        {
            throw new Exception("Timeout reached on trying to add to the batcher!");
        }

        public Task ProcessParallelAsync(
            Func<T[], Task> operation,
            int maxDegreeOfParallelism = 2)
                => GetNextBatch().ParallelExecuteAsync(operation, maxDegreeOfParallelism);

        public void ProcessParallel(
            Action<T[]> operation,
            int maxDegreeOfParallelism = 2)
                => GetNextBatch().ParallelExecute(operation, maxDegreeOfParallelism);

        /// <summary>
        /// Timer callback that runs on a timer thread, concurrently with producers and the
        /// consumer.
        /// </summary>
        private void Flush(object? state)
        {
            if (IsStopped)
            {
                return;
            }

            try
            {
                // Add can throw if adding was completed or the collection disposed in between;
                // that exception is swallowed.
                _producer.Add(default);
            }
            catch
            {
            }
            finally
            {
                if (!IsStopped)
                {
                    _flushTimer.Change(_flushInterval, Timeout.InfiniteTimeSpan);
                }
            }
        }

        public void Clear()
        {
            // Drains the queue without stopping, so producers and the timer keep working; pending
            // markers are removed as well.
            if (_producer.Count > 0)
            {
                while (_producer.TryTake(out _)) ;
            }
        }

        ~BatchProducer()
        {
            // Dispose(false) does nothing, since all cleanup sits under the disposing branch.
            Dispose(false);
        }

        void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Set before cleanup so repeated Dispose calls skip it; exceptions from Stop
                    // or from disposal are swallowed.
                    _disposed = true;
                    try
                    {
                        Stop();
                        _flushTimer.Dispose();
                        _producer.Dispose();
                    }
                    catch { }
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

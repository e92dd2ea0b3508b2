using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Core
{
    /// <summary>
    ///     关于<see cref="Task" />和其它异步类型的扩展方法。
    /// </summary>
    public static class AsyncExtensions
    {
        /// <summary>
        ///     等候目标任务完成。如果在指定的时限内完成，则返回其结果，否则抛出<see cref="TimeoutException" />。
        /// </summary>
        /// <param name="task">要等待的任务。</param>
        /// <param name="timeout">等待时限。</param>
        /// <returns>一个异步的操作，表示等待任务完成的过程。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="task" />为<c>null</c>。</exception>
        /// <exception cref="ObjectDisposedException"><paramref name="task" />已被释放。</exception>
        /// <exception cref="TimeoutException">操作超时。</exception>
        public static async Task TimeoutAfter(this Task task, TimeSpan timeout)
        {
            var task1 = (Task)task;
            // The delay is never cancelled, so its timer lives until the timeout expires even when
            // the task finishes first.
            var task2 = await Task.WhenAny(task, Task.Delay(timeout))
                .ConfigureAwait(false);
            // Reference comparison decides which task won; when both are already complete, WhenAny
            // returns the first one passed, so a finished task always wins.
            if (task1 == task2)
            {
                // Be aware that it may have thrown exception.
                await task.ConfigureAwait(false);
            }
            else
            {
                // The original task keeps running after the timeout; any exception it throws later
                // is not observed here.
                throw new TimeoutException();
            }
        }

        /// <summary>
        ///     等候目标任务完成。如果在指定的时限内完成，则返回其结果，否则抛出<see cref="TimeoutException" />。
        /// </summary>
        /// <typeparam name="T">目标任务类型。</typeparam>
        /// <param name="task">要等待的任务。</param>
        /// <param name="timeout">等待时限。</param>
        /// <returns>一个异步的操作，表示等待任务完成的过程，其执行结果为给定的任务的结果。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="task" />为<c>null</c>。</exception>
        /// <exception cref="ObjectDisposedException"><paramref name="task" />已被释放。</exception>
        /// <exception cref="TimeoutException">操作超时。</exception>
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
        {
            var task1 = (Task)task;
            // A negative timeout other than infinite makes Task.Delay throw before anything is
            // awaited.
            var task2 = await Task.WhenAny(task, Task.Delay(timeout))
                .ConfigureAwait(false);
            if (task1 == task2)
            {
                // Awaiting the completed task rethrows its first exception instead of an
                // AggregateException.
                return await task.ConfigureAwait(false);
            }

            throw new TimeoutException();
        }

        /// <summary>
        ///     等候直到给定的任务完成或等待超过指定时限。
        /// </summary>
        /// <param name="task">要等待的任务。</param>
        /// <param name="period">最大等待时限。</param>
        /// <returns>一个异步的操作，表示等待任务完成的过程。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="task" />为<c>null</c>。</exception>
        /// <exception cref="ObjectDisposedException"><paramref name="task" />已被释放。</exception>
        public static async Task WaitOnly(this Task task, TimeSpan period)
        {
            var task1 = (Task)task;
            // Same race as TimeoutAfter, but the loser on timeout is ignored rather than reported.
            var task2 = await Task.WhenAny(task, Task.Delay(period))
                .ConfigureAwait(false);
            if (task1 == task2)
            {
                // Be aware that it may have thrown exception.
                await task.ConfigureAwait(false);
            }
        }

        /// <summary>
        ///     等候直到给定的任务完成或等待超过指定时限。
        /// </summary>
        /// <typeparam name="T">目标任务类型。</typeparam>
        /// <param name="task">要等待的任务。</param>
        /// <param name="period">最大等待时限。</param>
        /// <returns>一个异步的操作，表示等待任务完成的过程，其执行结果为给定的任务的结果。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="task" />为<c>null</c>。</exception>
        /// <exception cref="ObjectDisposedException"><paramref name="task" />已被释放。</exception>
        public static async Task<T> WaitOnly<T>(this Task<T> task, TimeSpan period)
        {
            var task1 = (Task)task;
            var task2 = await Task.WhenAny(task, Task.Delay(period))
                .ConfigureAwait(false);
            if (task1 == task2)
            {
                return await task.ConfigureAwait(false);
            }

            // On timeout the caller cannot tell a default result from one the task actually
            // produced.
            return default;
        }

        /// <summary>
        ///     异步地对集合中的数据进行批处理。提供的异步方法将在一个单独的计算线程中被并行地调用。
        /// </summary>
        /// <typeparam name="T">集合元素类型。</typeparam>
        /// <param name="source">集合元素。</param>
        /// <param name="body">对集合中元素进行批处理的异步方法。</param>
        /// <param name="maxDegreeOfParallelism">同时进行批处理的最多的数据个数。</param>
        /// <exception cref="ArgumentNullException"><paramref name="source" />为<c>null</c>。</exception>
        public static Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, Task> body,
            int maxDegreeOfParallelism = 2)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // GetPartitions needs a positive count; zero or less throws before any body runs. Each
            // partition is drained sequentially, so at most maxDegreeOfParallelism bodies run at
            // once.
            return Task.WhenAll(
                Partitioner
                    .Create(source)
                    .GetPartitions(maxDegreeOfParallelism)
                    .Select(partition => Task.Run(async () =>
                    {
                        // Disposing the partition returns it to the partitioner even when body
                        // throws; WhenAll then reports every failure.
                        using (partition)
                        {
                            while (partition.MoveNext())
                            {
                                await body(partition.Current).ConfigureAwait(false);
                            }
                        }
                    })));
        }

        /// <summary>
        ///     异步地对集合中的数据进行批处理。提供的异步方法将在一个单独的计算线程中被并行地调用。
        /// </summary>
        /// <typeparam name="T">集合元素类型。</typeparam>
        /// <param name="source">集合元素。</param>
        /// <param name="body">对集合中元素进行批处理的异步方法。</param>
        /// <param name="cancellationToken">操作取消通知标识。</param>
        /// <param name="maxDegreeOfParallelism">同时进行批处理的最多的数据个数。</param>
        /// <exception cref="ArgumentNullException"><paramref name="source" />为<c>null</c>。</exception>
        /// <exception cref="OperationCanceledException">操作被取消。</exception>
        public static Task ForEachAsync<T>(this IEnumerable<T> source, Func<T, Task> body,
            CancellationToken cancellationToken, int maxDegreeOfParallelism = 2)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // The token only stops partitions that have not started yet; running bodies never see
            // it and keep looping.
            return Task.WhenAll(
                Partitioner
                    .Create(source)
                    .GetPartitions(maxDegreeOfParallelism)
                    .Select(partition => Task.Run(async () =>
                    {
                        using (partition)
                        {
                            while (partition.MoveNext())
                            {
                                await body(partition.Current).ConfigureAwait(false);
                            }
                        }
                    }, cancellationToken)));
        }

        /// <summary>
        ///     访问信号量对象。
        /// </summary>
        /// <param name="semaphore">表示访问占位的信号量。</param>
        /// <returns>当占位完成时，将可使用的<see cref="IDisposable" />对象返回。</returns>
        public static async Task<SemaphoreGuard> AcquireAsync(this SemaphoreSlim semaphore)
        {
            // This waits with no timeout or token, so it can wait indefinitely if no slot is ever
            // released.
            await semaphore
                .WaitAsync()
                .ConfigureAwait(false);
            return new SemaphoreGuard(semaphore);
        }
    }
}

/*
 * An awaitable signal that stays set until it is reset: all state is one TaskCompletionSource held
 * in _tcs and guarded by _mutex. Set completes the current task, so every caller that already got
 * it from WaitAsync resumes, and later callers get the finished task. Reset swaps in a fresh,
 * unfinished source only when the current one is complete. The timed WaitAsync overloads build on
 * the plain one and the WaitOnly extension, so they finish when the event is set or when the time
 * runs out, whichever comes first.
 */
using System;
using System.Threading.Tasks;

namespace TalsaTix.Core
{
    /// <summary>
    ///     异步的通知事件。默认的事件是未通知的（<see cref="IsSet" />为<c>false</c>）。该类型的实现受启发于<see href="http://blogs.msdn.com/b/pfxteam/archive/2012/02/11/10266923.aspx">Stephen Toub的文章</see>。
    /// </summary>
    public sealed class AsyncManualResetEvent
    {
        /// <summary>
        ///     异步修改和访问<see cref="_tcs" />字段的线程锁对象。
        /// </summary>
        private readonly object _mutex;

        /// <summary>
        ///     暂存创建的异步挂起用的任务，也可以反馈当前实例的信号状态。
        /// </summary>
        private TaskCompletionSource<object> _tcs;

        /// <summary>
        ///     初始化一个<see cref="AsyncManualResetEvent" />实例，该事件默认不被通知。
        /// </summary>
        public AsyncManualResetEvent() : this(false)
        {
        }

        /// <summary>
        ///     初始化一个<see cref="AsyncManualResetEvent" />实例。
        /// </summary>
        /// <param name="set">如果<c>true</c>，则初始化该事件为已被通知。</param>
        public AsyncManualResetEvent(bool set)
        {
            _mutex = new object();
            // RunContinuationsAsynchronously keeps waiters' continuations from running inline on
            // the thread that calls Set while that thread is still inside the lock.
            _tcs = new TaskCompletionSource<object>(
                TaskCreationOptions.RunContinuationsAsynchronously);
            if (set)
            {
                _tcs.TrySetResult(null);
            }
        }

        /// <summary>
        ///     获取该实例当前是否是已被通知的（<see cref="Set" />）。
        /// </summary>
        public bool IsSet
        {
            get
            {
                lock (_mutex)
                {
                    return _tcs.Task.IsCompleted;
                }
            }
        }

        /// <summary>
        ///     阻塞异步地等待该次通知。
        /// </summary>
        /// <returns>一个异步操作，表示未完成的挂起工作状态。</returns>
        public Task WaitAsync()
        {
            lock (_mutex)
            {
                // Every caller gets the same task object until a Reset replaces it, so one Set
                // releases all of them together.
                return _tcs.Task;
            }
        }

        /// <summary>
        ///     在给定的时间段内阻塞异步地等待该次通知。
        /// </summary>
        /// <param name="timeout">等候超时时长。</param>
        /// <returns>一个异步操作，表示未完成的挂起工作状态。</returns>
        public Task WaitAsync(TimeSpan timeout)
        {
            var task = WaitAsync();
            // If the event is already set, the finished task is returned as is and no delay timer
            // is started.
            if (!task.IsCompleted)
            {
                // When the timeout elapses, WaitOnly finishes normally without throwing, so
                // callers can tell a timeout from a signal only by checking IsSet afterwards.
                return task.WaitOnly(timeout);
            }

            return task;
        }

        /// <summary>
        ///     在指定数量的毫秒内阻塞异步地等待该次通知。
        /// </summary>
        /// <param name="millisecondsTimeout">等候超时时限（以毫秒为单位）。</param>
        /// <returns>一个异步操作，表示未完成的挂起工作状态。</returns>
        public Task WaitAsync(int millisecondsTimeout)
        {
            return WaitAsync(TimeSpan.FromMilliseconds(millisecondsTimeout));
        }

        /// <summary>
        ///     通知该事件。
        /// </summary>
        public void Set()
        {
            lock (_mutex)
            {
                _tcs.TrySetResult(null);
            }
        }

        /// <summary>
        ///     撤销该事件的通知状态并重置通知事件。
        /// </summary>
        public void Reset()
        {
            lock (_mutex)
            {
                // Replacing an unfinished source would strand the waiters already holding its
                // task, so Reset does nothing while the event is unset.
                if (_tcs.Task.IsCompleted)
                {
                    _tcs = new TaskCompletionSource<object>(
                        TaskCreationOptions.RunContinuationsAsynchronously);
                }
            }
        }
    }
}

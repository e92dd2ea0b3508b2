using System;
using System.Threading;

namespace TalsaTix.Core
{
    /// <summary>
    ///     基于<see cref="SemaphoreSlim.WaitAsync()" />实现的一种类似
    ///     <see href="https://en.wikipedia.org/wiki/Scope_guard">作用域保护</see>的实用工具。
    /// </summary>
    public readonly struct SemaphoreGuard : IDisposable
    {
        /// <summary>
        ///     初始化一个<see cref="SemaphoreGuard" />实例。
        /// </summary>
        /// <param name="semaphore">被用于等待的信号量。</param>
        internal SemaphoreGuard(SemaphoreSlim semaphore)
        {
            // The guard does not wait on the semaphore itself; it is built only after the wait
            // succeeds, so disposing it releases exactly one slot.
            _semaphore = semaphore;
        }

        private readonly SemaphoreSlim _semaphore;

        #region IDisposable

        /// <summary>
        ///     发布占位当前实例信号量的一条访问。
        /// </summary>
        public void Dispose()
        {
            // A default-constructed guard has a null semaphore and throws here; disposing the same
            // guard twice releases two slots.
            _semaphore.Release();
        }

        #endregion
    }
}

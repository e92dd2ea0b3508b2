using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
 

 namespace TalsaTix.Core.Caching
{
    /// <summary>
    ///  Provides generic signal locks based on a given key, that should be notified externally once. If timeout was exceeded - continues as is. 
    /// </summary>
    public sealed class SignalTask : IDisposable
    {
        private readonly AsyncSignals _signals;
        private readonly AsyncManualResetEvent _asyncManualResetEvent;
        private readonly string _key;

        /// <summary>
        ///  Constructs class.
        /// </summary>
        /// <param name="key">Unique key per signal.</param>
        internal SignalTask(AsyncSignals signals, string key, AsyncManualResetEvent asyncManualResetEvent)
        {
            _signals = signals;
            _asyncManualResetEvent = asyncManualResetEvent;
            _key = key;
        }

        /// <summary>
        ///  Waits for timeout or signal release.
        /// </summary>
        public Task WaitAsync()
        {
            // Returns once the signal is set or the shared Timeout elapses, whichever happens
            // first. Reaching the timeout is not treated as an error.
            return _asyncManualResetEvent.WaitAsync(_signals.Timeout);
        }

        /// <summary>
        ///  Waits for timeout or signal release.
        /// </summary>
        /// <param name="atLeast">Specified duration (at least) to hold off to avoid being hammered and minimize the number of possible duplicates.</param>
        public async Task WaitAsync(TimeSpan atLeast)
        {
            // Even if the signal arrives early, the total wait is padded out to at least atLeast.
            // For atLeast = 500 ms and a signal after 120 ms, the method delays another 380 ms.
            var startTicks = StopwatchSlim.GetStartTicks();
            await _asyncManualResetEvent.WaitAsync(_signals.Timeout).ConfigureAwait(false);
            var elapsed = (int)StopwatchSlim.GetElapsedMilliseconds(startTicks);
            if(elapsed < (int)atLeast.TotalMilliseconds)
                await Task.Delay((int)atLeast.TotalMilliseconds - elapsed).ConfigureAwait(false);
        }

        /// <summary>
        ///  Disposes the resources.
        /// </summary>
        public void Dispose()
        {
            // Removes the key for all waiters. A later Get with the same key creates a new, unset
            // event, while waiters already holding the old event still depend on Release or the
            // timeout.
            _signals?.Remove(_key);
        }
    }

    /// <summary>
    ///  Provides generic signal locks based on a given key, that should be notified externally once. If timeout was exceeded - continues as is. 
    /// </summary>
    public sealed class AsyncSignals
    {
        internal readonly ConcurrentDictionary<string, Lazy<AsyncManualResetEvent>> _signals;

        /// <summary>
        ///  Constructs the signals container.
        /// </summary>
        /// <param name="timeout">The max period to wait in any case for the signal notification.</param>
        public AsyncSignals(TimeSpan timeout)
        {
            _signals = new ConcurrentDictionary<string, Lazy<AsyncManualResetEvent>>();
            Timeout = timeout;
        }

        /// <summary>
        ///  Gets or sets the max timeout for any signal lock.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        ///  Starts a signal for the given signal key. 
        /// </summary>
        /// <param name="key">Unique key for the signal.</param>
        /// <returns>Signal task.</returns>
        public SignalTask Get(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            // Lazy ensures only one event is ever used per key, even when GetOrAdd races and calls
            // the value factory more than once.
            var mres = _signals.GetOrAdd(key, ProduceLazy).Value;
            return new SignalTask(this, key, mres);
        }

        /// <summary>
        ///  Lets a signal for the given signal key.
        /// </summary>
        /// <param name="key">Unique key for the signal.</param>
        public void Release(string key)
        {
            if (string.IsNullOrEmpty(key))
                ThrowOnEmptyKey(nameof(key));

            // Releasing a key that has no entry does nothing. The event stays set until the key is
            // removed, so later waiters on it return at once.
            if (_signals.TryGetValue(key, out var mres))
            {
                mres.Value.Set();
            }
        }

        internal void Remove(string key)
        {
            if (string.IsNullOrEmpty(key))
                ThrowOnEmptyKey(nameof(key));

            // Removing a key that is not present does nothing.
            _signals.TryRemove(key);
        }

        private static AsyncManualResetEvent CreateMres()
        {
            return new AsyncManualResetEvent(false);
        }

        private static Lazy<AsyncManualResetEvent> ProduceLazy(string signalKey)
        {
            return new Lazy<AsyncManualResetEvent>(CreateMres);
        }

        /// <summary>
        /// The throw is kept in a separate method so the calling methods stay small enough to be
        /// inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ThrowOnEmptyKey(string name)
        {
            throw new ArgumentNullException(name);
        }
    }
}

/*
 * Accumulates integer counts per group and item in memory and periodically hands each non-zero
 * total to OnFlush, resetting it to zero. The first Count call starts a one-shot timer under a
 * lock that all instances share. Each tick drains the totals and rearms the timer in its finally
 * block, so ticks do not overlap. Entries that stay idle for more than ten ticks are removed, and
 * exceptions during a tick go to OnException.
 */
using System.Collections.Concurrent;

namespace TalsaTix.Core.Counters;

public class Counter : ICounter
{
    /// <summary>
    /// The interval serves both as the delay before the first tick and as the gap after each tick
    /// finishes.
    /// </summary>
    public Counter(int proccessIntervalInSeconds = 300)
    {
        _proccessInterval = TimeSpan.FromSeconds(proccessIntervalInSeconds);
        _counters = new ConcurrentDictionary<string, CountItem>();
    }

    public event Action<Exception> OnException;

    public event EventHandler<CounterEventArgs> OnFlush;

    public void Count(string groupName, string itemName)
    {
        CheckToRun();

        // Group and item are joined with "|", so "orders" and "paid" give the key "orders|paid".
        // An existing entry is bumped in place with Interlocked because CountItem is a shared
        // reference with a public field.
        var key = groupName + "|" + itemName;
        var item = _counters.TryGetValue(key, out var value);

        if (item)
        {
            Interlocked.Increment(ref value.Value);
            return;
        }

        _counters.AddOrUpdate(key, new CountItem
        {
            GroupName = groupName,
            Name = itemName,
            Value = 1
        });
    }

    public void Count(string groupName, string itemName, int value)
    {
        CheckToRun();
        var key = groupName + "|" + itemName;
        var item = _counters.TryGetValue(key, out var value2);

        if (item)
        {
            Interlocked.Add(ref value2.Value, value);
            return;
        }

        _counters.AddOrUpdate(key, new CountItem
        {
            GroupName = groupName,
            Name = itemName,
            Value = value
        });
    }

    /// <summary>
    /// Moves the next tick to 5 ms from now. Does nothing before the first Count has created the
    /// timer, or while a tick is running.
    /// </summary>
    public void Flush()
    {
        if (!_flushing)
        {
            _timeoutTimer?.Change(TimeSpan.FromMilliseconds(5),
                Timeout.InfiniteTimeSpan);
        }
    }

    /// <summary>
    /// Static, so timer creation is serialized across all Counter instances, not just this one.
    /// </summary>
    private static readonly object _lock = new();
    private readonly TimeSpan _proccessInterval;
    private readonly ConcurrentDictionary<string, CountItem> _counters;
    private bool _flushing;
    private Timer _timeoutTimer;

    /// <summary>
    /// A double-checked test: the unlocked null check keeps the common path lock-free, and the
    /// second check stops two threads from both creating a timer.
    /// </summary>
    private void CheckToRun()
    {
        if (_timeoutTimer != null)
        {
            return;
        }

        lock (_lock)
        {
            if (_timeoutTimer != null)
            {
                return;
            }

            _timeoutTimer = NonCapturingTimer.Create(
               TimeoutTimerElapsed, null, _proccessInterval, Timeout.InfiniteTimeSpan);
        }
    }

    private void TimeoutTimerElapsed(object sender)
    {
        try
        {
            _flushing = true;
            _timeoutTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            List<string> removeKeys = null;

            foreach (var item in _counters)
            {
                // A non-zero total is reset to 0 and reported, and Skipped is reset so that a busy
                // entry starts its idle count afresh.
                var myValue = item.Value.Value;

                if (myValue != 0)
                {
                    Interlocked.Exchange(ref item.Value.Value, 0);
                    Interlocked.Exchange(ref item.Value.Skipped, 0);

                    OnFlush?.Invoke(this,
                        new CounterEventArgs(item.Value.GroupName, item.Value.Name, myValue));

                    continue;
                }

                // Trace: a zero entry goes from Skipped 0 to 1 on its first idle tick and reaches
                // 10 on the tenth, so it is queued on the eleventh. With the default 300 s, that
                // is 55 minutes idle.
                if (item.Value.Skipped >= 10)
                {
                    removeKeys ??= [];

                    removeKeys.Add(item.Key);
                }
                else
                {
                    Interlocked.Increment(ref item.Value.Skipped);
                }
            }

            if (removeKeys != null)
            {
                foreach (var key in removeKeys)
                {
                    // Rechecked before removal, so an entry counted again since the scan is kept.
                    if (_counters[key].Value == 0)
                    {
                        _counters.TryRemove(key);
                    }
                }
            }
        }
        catch (Exception e)
        {
            OnException?.Invoke(e);
        }
        finally
        {
            _flushing = false;
            // Rearmed with the full interval after every tick, whether or not it threw.
            _timeoutTimer.Change(_proccessInterval, Timeout.InfiniteTimeSpan);
        }
    }

    private class CountItem
    {
        public string GroupName { get; set; }

        public string Name { get; set; }

        public int Value;
        public int Skipped;
    }
}

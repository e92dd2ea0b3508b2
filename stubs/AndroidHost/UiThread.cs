// Stands in for Android's main looper and MAUI's Android dispatcher: one thread runs posted work in order, and is the
// synchronization context of the work it runs, so awaits in the app resume on it as on the phone.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace AndroidHost;

public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Thread thread;
    int busy;

    public UiThread()
    {
        thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        thread.Start();
    }

    public bool IsCurrent => Thread.CurrentThread == thread;

    // True while posted work is queued or running.
    public bool IsBusy => Volatile.Read(ref busy) > 0;

    public void Post(Action action)
    {
        Interlocked.Increment(ref busy);
        queue.Add(action);
    }

    public override void Post(SendOrPostCallback d, object? state) => Post(() => d(state));

    public override void Send(SendOrPostCallback d, object? state)
    {
        if (IsCurrent) d(state);
        else Invoke(() => { d(state); return Task.CompletedTask; }).GetAwaiter().GetResult();
    }

    // Runs the work on the thread and completes when the task it returns completes.
    public Task Invoke(Func<Task> work) => Invoke(async () => { await work(); return true; });

    public Task<T> Invoke<T>(Func<Task<T>> work)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(async () =>
        {
            try { done.SetResult(await work()); }
            catch (Exception e) { done.SetException(e); }
        });
        return done.Task;
    }

    void Loop()
    {
        SetSynchronizationContext(this);
        foreach (var action in queue.GetConsumingEnumerable())
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine($"[main thread] {e}"); }
            finally { Interlocked.Decrement(ref busy); }
        }
    }

    public bool IsDispatchRequired => !IsCurrent;
    public bool Dispatch(Action action) { Post(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Post(action)); return true; }
    public IDispatcherTimer CreateTimer() => new Timer(this);
    public IDispatcher? GetForCurrentThread() => IsCurrent ? this : null;

    sealed class Timer(UiThread ui) : IDispatcherTimer
    {
        System.Threading.Timer? timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new System.Threading.Timer(_ => ui.Post(() =>
            {
                if (!IsRunning) return;
                if (!IsRepeating) Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

/*
 * Runs delegates on the UI main thread and exposes their completion as tasks: each public method
 * queues its work through MainThread.BeginInvokeOnMainThread and passes the outcome back to the
 * caller through a TaskCompletionSource.
 */
using ValroLio.Mobile.Core.Interfaces;
using Microsoft.Maui.ApplicationModel;

namespace ValroLio.Mobile.Core.Services;

internal class MainThreadDispatcher : IMainThreadDispatcher
{
    public Task InvokeOnMainThreadAsync(Action action)
    {
        // A null action yields an already completed task instead of throwing.
        if (action == null)
        {
            return Task.CompletedTask; // Do nothing
        }

        var tcs = new TaskCompletionSource<bool>();

        BeginInvokeOnMainThread(() =>
        {
            try
            {
                action();
                tcs.TrySetResult(true);
            }
            catch (Exception ex)
            {
                // Exceptions from the action surface when the returned task is awaited, not on the
                // thread that queued it.
                tcs.TrySetException(ex);
            }
        });
        
        return tcs.Task;
    }

    public Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
    {
        var tcs = new TaskCompletionSource<T>();

        BeginInvokeOnMainThread(() =>
        {
            try
            {
                var result = func();
                tcs.TrySetResult(result);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
            }
        });
        
        return tcs.Task;
    }

    private static void BeginInvokeOnMainThread(Action action)
    {
        MainThread.BeginInvokeOnMainThread(action);
    }
}

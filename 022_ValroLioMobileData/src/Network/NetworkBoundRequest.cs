/*
 * Serves data from the local store first and then from the network, all off the caller's thread.
 * Unless ForceOnline is set, stored data is first read through DatabaseQuery, converted, and
 * handed to RefreshData on the main thread. The API is then called, and its result is converted,
 * saved and optionally cleaned up, with the UI refreshed after each database write. Most failures
 * are caught and reported through ExceptionRaised, progress goes out through LoggingRaised, and
 * request.OnCompleted fires when the network step ends.
 */
using Microsoft.Extensions.Logging;

using ValroLio.Core.Events;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Network;

public class NetworkBoundRequest<TResult, TSource, TDataSet> : INetworkBoundRequest<TResult, TSource, TDataSet>
{
    public event EventHandler<ExceptionEventArgs> ExceptionRaised;

    public event EventHandler<LoggingEventArgs> LoggingRaised;

    /// <summary>
    /// Static in a generic class, so one semaphore exists per combination of type arguments and is
    /// shared by all of those instances. It lets only one refresh database read run at a time.
    /// </summary>
    static readonly SemaphoreSlim _requestLock = new SemaphoreSlim(1, 1);

    private ICoreContext _context;

    public bool ForceOnline { get; set; }

    public void FetchData(NetworkRequest<TResult, TSource, TDataSet> request)
    {
        // The task is discarded, so callers learn of completion only through OnCompleted and of
        // errors only through ExceptionRaised.
        _ = Task.Run(() => ExecuteFetch(request));
    }

    private void ExecuteFetch(NetworkRequest<TResult, TSource, TDataSet> request)
    {
        OnLoggingRaised($"API {request.ApiEndPoint.Method.Name} - Force Online: {ForceOnline}", LogLevel.Warning);
        OnLoggingRaised("Database " + request.DatabaseQuery.Method.Name, LogLevel.Debug);

        // ForceOnline skips the initial refresh from the store and goes straight to the network.
        if(ForceOnline)
        {
            OnLoggingRaised($"API {request.ApiEndPoint.Method.Name} - Online Forced", LogLevel.Debug);
            _ = Task.Run(() => LoadFromNetworkAsync(request));
            return;
        }

        OnLoggingRaised($"API {request.ApiEndPoint.Method.Name} - Background Request", LogLevel.Debug);

        // ContinueWith runs however the cached refresh ended, so the network load still happens if
        // that read fails.
        _ = Task.Run(async () =>
        {
            await SendRefreshAsync(request);
        }).ContinueWith(async x => await LoadFromNetworkAsync(request));
    }

    private async Task<TDataSet> LoadFromDatabaseAsync(NetworkRequest<TResult, TSource, TDataSet> request)
    {
        try
        {
            OnLoggingRaised("Database " + request.DatabaseQuery.Method.Name + " loading", LogLevel.Debug);
            var data = await request.DatabaseQuery();
            return data;
        }
        catch (Exception e)
        {
            OnExceptionRaised(e);
            return default;
        }
    }

    private async Task LoadFromNetworkAsync(NetworkRequest<TResult, TSource, TDataSet> request)
    {
        try
        {
            // Resolved on each load, so connectivity is read at call time. The early return when
            // offline still passes through the finally block and fires OnCompleted.
            _context = ServiceLocator.Get<ICoreContext>();
            if (!_context.IsConnected)
            {
                OnLoggingRaised("API " + request.ApiEndPoint.Method.Name + " cancelled - No active connection", LogLevel.Warning);
                return;
            }

            var data = default(TDataSet);

            try
            {
                OnLoggingRaised("API " + request.ApiEndPoint.Method.Name + " called", LogLevel.Debug);
                var apiData = await request.ApiEndPoint.Invoke();
                // A null API result or a thrown call leaves data at its default. Null data is
                // skipped by both the save and the cleanup, which leaves the store untouched.
                if (apiData != null)
                {
                    data = request.FromApiConverter(apiData);
                }
            }
            catch (Exception e)
            {
                OnExceptionRaised(e);
            }

            // Cleanup is chained after the save whatever the save's outcome. Each of the two that
            // writes calls SendRefreshAsync, so a save followed by a cleanup refreshes the UI
            // twice.
            await Task.Run(() => SaveToDatabaseAsync(request, data)).ContinueWith(x => DatabaseCleanupAsync(request, data));
        }
        finally
        {
            request.OnCompleted?.Invoke();
        }
    }

    private void OnExceptionRaised(Exception e)
    {
        ExceptionRaised?.Invoke(this, new ExceptionEventArgs(e));
    }

    private void OnLoggingRaised(string message, LogLevel level = LogLevel.Debug)
    {
        LoggingRaised?.Invoke(this, new LoggingEventArgs(message, level));
    }

    private async Task SaveToDatabaseAsync(NetworkRequest<TResult, TSource, TDataSet> request, TDataSet data)
    {
        try
        {
            if (data != null)
            {
                OnLoggingRaised("Database " + request.DatabaseQuery.Method.Name + " updating", LogLevel.Debug);
                await request.SaveToDatabase(data);
                await SendRefreshAsync(request);
            }
        }
        catch (Exception e)
        {
            OnExceptionRaised(e);
        }
    }

    private async Task DatabaseCleanupAsync(NetworkRequest<TResult, TSource, TDataSet> request, TDataSet data)
    {
        if (request.DatabaseCleanup == null)
        {
            return;
        }

        try
        {
            if (data != null)
            {
                OnLoggingRaised("DatabaseCleanup " + request.DatabaseCleanup.Method.Name + " updating", LogLevel.Debug);
                await request.DatabaseCleanup(data);
                await SendRefreshAsync(request);
            }
        }
        catch (Exception e)
        {
            OnExceptionRaised(e);
        }
    }

    private async Task SendRefreshAsync(NetworkRequest<TResult, TSource, TDataSet> request)
    {
        // When RefreshData is null the method returns without taking the lock.
        if (request.RefreshData == null)
        {
            return;
        }

        await _requestLock.WaitAsync();
        try
        {
            try
            {
                // Read under the lock. A failed read yields default(TDataSet), which is still
                // converted and passed to RefreshData.
                var result = await Task.Run(() => LoadFromDatabaseAsync(request));

                TDataSet dbData = result;
                OnLoggingRaised($"Lock aquired {_requestLock.CurrentCount}");

                OnLoggingRaised("Refresh " + request.RefreshData.Method.Name + " called", LogLevel.Debug);
                // The main-thread update is posted without being awaited, so the lock can be
                // released before RefreshData has run.
                _ = Task.Run(() =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        request.RefreshData(request.FromDatabaseConverter(dbData));
                    });
                });
            }
            catch (Exception e)
            {
                OnExceptionRaised(e);
            }
        }
        finally
        {
            _requestLock.Release();
            OnLoggingRaised($"Lock released {_requestLock.CurrentCount}");
        }
    }
}

/*
 * Saves a model locally first and then sends it to the API. SendData returns at once, and the rest
 * runs on the thread pool. There the model is converted and saved, the new id is queued with the
 * optional SyncHelper, and that id is then used to mark the API call in progress, successful or
 * failed. Errors go to ExceptionRaised instead of the caller, and progress goes to LoggingRaised.
 */
using Microsoft.Extensions.Logging;

using ValroLio.Core.Events;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data.Events;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Network;
public class NetworkBoundResponse<TResult, TSource, TDataSet> : INetworkBoundResponse<TResult, TSource, TDataSet>
{
    public event EventHandler<ExceptionEventArgs> ExceptionRaised;

    public event EventHandler<LoggingEventArgs> LoggingRaised;

    private ICoreContext _context;

    public void SendData(NetworkResponse<TResult, TSource, TDataSet> response, TResult data)
    {
        ExecuteSendAsync(response, data);
    }

    private void ExecuteSendAsync(NetworkResponse<TResult, TSource, TDataSet> response, TResult data)
    {
        OnLoggingRaised("API " + response.ApiEndPoint.Method.Name, LogLevel.Debug);

        OnLoggingRaised("Database " + response.SaveToDatabase.Method.Name, LogLevel.Debug);

        try
        {
            // The send step reads x.Result, so a faulted save rethrows there and the OnlyOnFaulted
            // continuation reports its base exception. The API call itself runs on a separate
            // discarded task outside this chain.
            _ = Task.Run(() =>
            {
                return SaveToDatabaseAsync(response, response.FromModelConverter(data));
            }).ContinueWith(x =>
            {
                SendToNetworkAsync(response, response.ToSourceConverter(data), x.Result);
            }).ContinueWith(x => OnExceptionRaised(x.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
        }
        catch (Exception e)
        {
            // Only exceptions raised while the chain is being set up land here; its steps run
            // later on the thread pool.
            OnExceptionRaised(e);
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

    /// <summary>
    /// Runs synchronously: it blocks on result.Result until the save and any queueing finish. It
    /// returns the stored id, or 0 when either fails, and the send step still runs with that 0.
    /// </summary>
    private long SaveToDatabaseAsync(NetworkResponse<TResult, TSource, TDataSet> response, TDataSet data)
    {
        try
        {
            OnLoggingRaised("Database " + response.SaveToDatabase.Method.Name + " updating", LogLevel.Debug);
            // A synchronous throw from SaveToDatabase is caught inside. A faulted returned task
            // surfaces when x.Result is read below and ends in the outer catch.
            var result = Task.Run(() =>
            {
                try
                {
                    return response.SaveToDatabase(data);
                }
                catch (Exception e)
                {
                    OnExceptionRaised(e);
                }
                return default;
            }).ContinueWith(x =>
            {
                // Only a positive id is queued, so a failed save never enters the sync queue; it is queued before the send marks it.
                if (response.SyncHelper != null && x.Result > 0)
                {
                    OnLoggingRaised($"Queueing {typeof(TDataSet).Name}:{x.Result} for sync");
                    response.SyncHelper.Queue(typeof(TDataSet).Name, x.Result).Wait();
                }

                return x.Result;
            });
            OnLoggingRaised($"Added inspection with internal id: {result.Result}");
            return result.Result;
        }
        catch (Exception e)
        {
            OnExceptionRaised(e);
        }
        return default;
    }

    private void SendToNetworkAsync(NetworkResponse<TResult, TSource, TDataSet> response, TSource data, long Id)
    {
        // Connectivity is checked once, before the task starts. When offline nothing is sent and
        // no sync status is changed here.
        _context = ServiceLocator.Get<ICoreContext>();
        if (!_context.IsConnected)
        {
            OnLoggingRaised("API " + response.ApiEndPoint.Method.Name + " cancelled - No active connection", LogLevel.Warning);
            return;
        }

        // Steps run in order: mark in progress, call the API, then mark success; a failed call is marked failed.
        _ = Task.Run(async () =>
        {
            try
            {
                if (response.SyncHelper != null)
                {
                    OnLoggingRaised($"Updating status for {typeof(TDataSet).Name}:{Id} to In Progress");
                    await response.SyncHelper.InProgress(typeof(TDataSet).Name, Id);
                }

                OnLoggingRaised("API " + response.ApiEndPoint.Method.Name + " called", LogLevel.Debug);
                await response.ApiEndPoint(data);

                if (response.SyncHelper != null)
                {
                    OnLoggingRaised($"Updating status for {typeof(TDataSet).Name}:{Id} as successful");
                    await response.SyncHelper.Success(typeof(TDataSet).Name, Id);
                }
            }
            catch (Exception ex)
            {
                // Also reached if InProgress or Success throws, so Fail records that message too,
                // even after a successful API call.
                if (response.SyncHelper != null)
                {
                    OnLoggingRaised($"Updating status for {typeof(TDataSet).Name}:{Id} as failed", LogLevel.Warning);
                    await response.SyncHelper.Fail(typeof(TDataSet).Name, Id, ex.Message);
                }
                OnExceptionRaised(ex);
            }
        });
    }
}

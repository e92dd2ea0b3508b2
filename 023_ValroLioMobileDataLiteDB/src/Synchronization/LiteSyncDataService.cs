/*
 * Sends locally cached sync records to their mapped runners in the background. StartService
 * subscribes to SyncTriggerMessage. On startup it resets in-progress records and runs a normal
 * pass, then a retry pass. ResumeServiceAsync reruns a normal pass when a connection returns, but
 * only after the first start. Each pass reads ready records, keeps the mapped ones whose retry
 * count fits the pass, marks them in progress and hands them to PerformSync, which sorts them by
 * Priority and splits them into a throttled parallel queue and a one-at-a-time sequential queue,
 * reporting each outcome through the helper's Success or Fail.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.Synchronization;
using Microsoft.Extensions.Logging;
using CommunityToolkit.Mvvm.Messaging;
using System.Threading;
using System;

namespace ValroLio.Mobile.Data.LiteDB.Synchronization
{
    internal class LiteSyncDataService : ISyncDataService
    {
        #region Fields

        /// <summary>
        /// Static, so it is shared by every instance: only one sequential drain can run at a time
        /// across the whole process.
        /// </summary>
        private static readonly SemaphoreSlim _sequentialLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Caps concurrent parallel runner calls at MaxThreads (4). The constant may be used here
        /// before its declaration because it is a compile-time const.
        /// </summary>
        private static readonly SemaphoreSlim _parallelLock = new SemaphoreSlim(MaxThreads, MaxThreads);
        /// <summary>
        /// Both queues are static and shared across passes. A drain may pick up items that another
        /// pass enqueued.
        /// </summary>
        private static readonly ConcurrentQueue<ISyncCache> _syncParallel = new();
        private static readonly ConcurrentQueue<ISyncCache> _syncSequential = new();
        private ILogger<LiteSyncDataService> _logger;
        private ISyncMapper _mapper;
        private ISyncHelper _helper;
        private ISyncStore<SyncCache> _store;
        private const int MaxThreads = 4;

        #endregion Fields

        public LiteSyncDataService(ILogger<LiteSyncDataService> logger,
            ISyncMapper mapper, ISyncHelper helper,
            ISyncStore<SyncCache> store)
        {
            _logger = logger;
            _mapper = mapper;
            _helper = helper;
            _store = store;
        }

        #region Methods

        /// <summary>
        /// Once there is a connection, it will resume the service.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public async Task ResumeServiceAsync(CoreContextUpdateMessage e, CancellationToken cancellationToken)
        {
            // Runs only a normal pass over all ready records. It does nothing before the first
            // StartAsync has cleared _isFirstStart, so startup is left to StartService.
            if (e.IsConnected && !_isFirstStart) await StartAsync();
        }

        /// <summary>
        /// Can be called again safely because the earlier registration is removed first.
        /// WeakReferenceMessenger throws if the same recipient registers twice for one message
        /// type.
        /// </summary>
        public void StartService(bool startup = false)
        {
            try
            {
                // Before registering clear first for recovery. 
                WeakReferenceMessenger.Default.Unregister<SyncTriggerMessage>(this);

                // Register for the sync-service and trigger the sync
                WeakReferenceMessenger.Default.Register<SyncTriggerMessage>(this, async (r, m) =>
                {
                    try
                    {
                        // A message with no record ids syncs all ready records. Errors are logged
                        // here because nothing awaits this handler.
                        await StartAsync(m.RecordIds, m.Retry);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "{ex}", ex.Message);
                    }
                });

                if (startup)
                {
                    // For a sanity check, reset all records "in-progress" back to "ready to sync", so that it is certain that none will slip through the cracks.
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            await _store.ResetInProgressAsync();
                            await StartAsync();
                            // The second pass uses retry=true, so it picks only records whose
                            // Retry has reached their map's MaxRetry.
                            await StartAsync(null, true);
                        }
                        catch (Exception ex)
                        {
                            _logger.LogError(ex, "{ex}", ex.Message);
                        }
                    });
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "{ex}", ex.Message);
            }
        }

        /// <summary>
        /// Turns every failure into a SyncResult instead of throwing. Callers then only branch on
        /// Success before reporting to the helper.
        /// </summary>
        private async Task<SyncResult> ExecuteSyncAsync(ISyncCache item, bool retry = false)
        {
            var syncMap = _mapper.MapBySource(item.Source);

            if (syncMap == null)
            {
                _logger.LogWarning("SyncMap not found for {item}", item.Source);
                return new SyncResult
                {
                    Success = false,
                    LastStatus = "SyncMap not found for " + item.Source
                };
            }
            else if (item.Retry > syncMap.MaxRetry && !retry)
            {
                // This guard applies only outside a retry pass. For example, with MaxRetry 3, an
                // item with Retry 4 is rejected here, but passes when retry is true.
                _logger.LogWarning("Max retries of {retries} exceeded", syncMap.MaxRetry);
                return new SyncResult
                {
                    Success = false,
                    LastStatus = $"Max retries of {syncMap.MaxRetry} exceeded"
                };
            }
            else if (syncMap.Runner == null)
            {
                _logger.LogWarning("Runner not found for {item}", item.Source);
                return new SyncResult
                {
                    Success = false,
                    LastStatus = "Runner not found for " + item.Source
                };
            }

            try
            {
                // Exceptions from the runner are caught and their message becomes LastStatus, so
                // Fail records the reason.
                return await syncMap.Runner.ExecuteAsync(item);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "{ex}", ex.Message);
                return new SyncResult
                {
                    Success = false,
                    LastStatus = ex.Message
                };
            }

        }

        private void PerformSync(List<ISyncCache> syncItems, bool retry = false)
        {

            // Sorts ascending, so a lower Priority value is enqueued first. Parallel items may
            // still finish out of that order.
            syncItems = [.. syncItems.OrderBy(x => x.Priority).Cast<ISyncCache>()];

            // An empty list only logs and returns. StartAsync normally skips this path by checking
            // the count before starting the task.
            if (syncItems.Count == 0)
            {
                _logger.LogWarning("No items to sync");
                return;
            }

            // Parallelize the sync if mapped as parallel
            var parallelItems = syncItems.Where(x => _mapper.MapBySource(x.Source).Parallel)
                                         .ToList();

            // Sequential sync if not mapped as parallel
            var sequentialItems = syncItems.Where(x => !_mapper.MapBySource(x.Source).Parallel)
                                           .ToList();

            // Each group is enqueued and drained right away. A drain already running may consume
            // these items too.
            if (parallelItems is not null && parallelItems.Count > 0)
            {
                parallelItems.ForEach(_syncParallel.Enqueue);
                PerformParallelSync(_syncParallel, retry);
            }

            if (sequentialItems is not null && sequentialItems.Count > 0)
            {
                sequentialItems.ForEach(_syncSequential.Enqueue);
                PerformSequentialSync(_syncSequential, retry);
            }
        }

        /// <summary>
        /// Returns as soon as every item is handed to the thread pool. Results arrive later, and
        /// the caller cannot await them.
        /// </summary>
        private void PerformParallelSync(ConcurrentQueue<ISyncCache> syncItems, bool retry = false)
        {
            // Keep executing until syncItems is empty
            while (!syncItems.IsEmpty)
            {
                // A failed dequeue, for example when a concurrent drain took the item, just loops
                // back to the emptiness check.
                if (syncItems.TryDequeue(out var syncItem))
                {
                    _logger.LogDebug("Item queued for sync: {@item}", syncItem);

                    System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // The work item starts a Task without awaiting it, so the pool thread is
                        // freed at once, and the number of sends in flight is limited to
                        // MaxThreads by _parallelLock.
                        Task.Run(async () =>
                        {
                            // Waiting happens inside the task, so queued work items pile up as
                            // tasks while at most four run ExecuteSyncAsync at once.
                            await _parallelLock.WaitAsync();
                            try
                            {
                                var result = await ExecuteSyncAsync(syncItem, retry);

                                _logger.LogDebug("Item {item} returned result {@result}", syncItem.SyncId, result);

                                if (result.Success)
                                {
                                    await _helper.Success(syncItem.SyncId);
                                }
                                else
                                {
                                    await _helper.Fail(syncItem.SyncId, result.LastStatus);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Covers exceptions thrown by Success or Fail themselves, since
                                // ExecuteSyncAsync already converts runner errors into results.
                                await _helper.Fail(syncItem.SyncId, ex.Message);
                            }
                            finally
                            {
                                // Released in finally so that a throwing item cannot permanently
                                // shrink the pool of four slots.
                                _parallelLock.Release();
                            }
                        });
                    });
                }
            }

        }

        /// <summary>
        /// Fire-and-forget. A second call waits on the lock and usually finds the queue already
        /// drained by the first holder.
        /// </summary>
        private void PerformSequentialSync(ConcurrentQueue<ISyncCache> syncItems, bool retry = false)
        {
            Task.Run(async () =>
            {
                await _sequentialLock.WaitAsync();   // Ensure only one thread processes the sequence

                try
                {
                    // Items enqueued while this loop runs are processed in the same drain, keeping
                    // strict one-at-a-time order.
                    while (!syncItems.IsEmpty)
                    {
                        if (syncItems.TryDequeue(out var syncItem))
                        {
                            _logger.LogInformation("Starting sync at {time} for RecordId: {recordId}, Source: {source}", DateTime.UtcNow, syncItem.RecordId, syncItem.Source);
                            try
                            {
                                var result = await ExecuteSyncAsync(syncItem, retry);
                                _logger.LogInformation("Finished sync at {time} for RecordId: {recordId}, Success: {success}, Message: {message}", DateTime.UtcNow, syncItem.RecordId, result.Success, result.LastStatus);

                                if (result.Success)
                                {
                                    await _helper.Success(syncItem.SyncId);
                                }
                                else
                                {
                                    await _helper.Fail(syncItem.SyncId, result.LastStatus);
                                    await Task.Delay(500); // Back off a bit before next attempt.
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.LogError(ex, "Sync exception at {time} for RecordId: {recordId}: {message}", DateTime.UtcNow, syncItem.RecordId, ex.Message);
                                await _helper.Fail(syncItem.SyncId, ex.Message);
                                // The same delay as a failed result, so repeated exceptions also
                                // back off.
                                await Task.Delay(500);
                            }
                        }
                    }
                }
                finally
                {
                    _sequentialLock.Release();
                }
            });
        }

        /// <summary>
        /// Returns the helper's InProgress result, not whether the sync succeeded. The actual sends
        /// finish later on background threads.
        /// </summary>
        private async Task<bool> StartAsync(List<long> recordIds = null, bool retry = false)
        {
            var mappings = _mapper.GetMappings();
            List<ISyncCache> itemsToSync;
            var toSync = new List<SyncCache>();

            // The store's result must be a List<SyncCache> at run time, or this cast throws.
            toSync = (List<SyncCache>)await _store.SelectReadyToSyncAsync();

            // Ids that match no ready record are ignored. A null or empty list means every ready
            // record is taken.
            if (recordIds is not null && recordIds.Count > 0)
            {
                itemsToSync = new();
                itemsToSync.AddRange([.. toSync.Where(item => recordIds.Contains(item.RecordId)).Cast<ISyncCache>()]);
            }
            else
            {
                itemsToSync = new();
                itemsToSync.AddRange([.. toSync.Cast<ISyncCache>()]);
            }

            if (itemsToSync.Count > 0)
            {
                var items = new List<ISyncCache>();

                // Records whose Source has no mapping are dropped here. For example, with MaxRetry
                // 3, a normal pass takes Retry 0 to 2 and a retry pass takes 3 and above.
                foreach (var map in mappings)
                {
                    if (retry)
                    {
                        items.AddRange(itemsToSync.Where(x => x.Source == map.Source
                                                          && x.Retry >= map.MaxRetry));
                    }
                    else
                    {
                        items.AddRange(itemsToSync.Where(x => x.Source == map.Source
                                                          && x.Retry < map.MaxRetry));
                    }
                }

                itemsToSync = items;
            }

            // Called even when the list is empty. Sync starts only if the helper reports true.
            var result = await _helper.InProgress(itemsToSync);

            // Start a background operation to perform the sync.
            if (result && itemsToSync.Count > 0)
            {
                // Runs on a separate task so the caller, such as the message handler, returns
                // without waiting for the queues to be drained.
                _ = Task.Run(() => { PerformSync(itemsToSync, retry); });
            }

            if (_isFirstStart)
            {
                _isFirstStart = false;
            }
            return result;
        }
        #endregion Methods

        /// <summary>
        /// Static, so the first StartAsync on any instance enables ResumeServiceAsync for all
        /// instances.
        /// </summary>
        private static bool _isFirstStart = true;
    }
}

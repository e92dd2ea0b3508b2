/*
 * Holds a process-wide cached list of server environments for server selection. GetServersAsync
 * fetches the list through the data controller resolved from the container, puts a prompt entry at
 * the front, and replaces the static collection. RetryGetServers makes up to three attempts back
 * to back without clearing the cache. RefreshServerList makes one attempt that asks the controller
 * to reset its cache. On failure the error is reported and null is returned.
 */
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross;
using MvvmCross.ViewModels;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core
{
    public static class ServerUrls
    {
        /// <summary>
        /// Read on every access; the environment variable overrides the built-in default.
        /// </summary>
        public static string ServerListURL => Environment.GetEnvironmentVariable("TALSATIX_SERVER_LIST_URL") ?? "https://fleetmobileapi.example";

        const int MaxRetryCount = 3;

        static MvxObservableCollection<ModelServerEnvironment> _collection = new MvxObservableCollection<ModelServerEnvironment>();
        static bool _fetched;

        public static MvxObservableCollection<ModelServerEnvironment> Collection => _collection;
        public static bool Fetched => _fetched;

        public static async Task<MvxObservableCollection<ModelServerEnvironment>> RetryGetServers()
        {
            MvxObservableCollection<ModelServerEnvironment> collection;
            var retryCount = 0;

            // At most three attempts, with no delay between them. The first non-null list is
            // returned, and null is returned after three failures, each already reported by
            // GetServersAsync.
            while (retryCount < MaxRetryCount)
            {
                collection = await GetServersAsync(false);

                if (collection != null)
                {
                    return collection;
                }

                retryCount++;
            }

            return null;

        }

        public static async Task<MvxObservableCollection<ModelServerEnvironment>> RefreshServerList()
        {
            var collection = await GetServersAsync(resetCache: true);

            if (collection != null)
            {
                return collection;
            }

            return null;
        }

        static async Task<MvxObservableCollection<ModelServerEnvironment>> GetServersAsync(bool resetCache)
        {
            try
            {
                var controller = Mvx.Resolve<IDataController>();
                List<ModelServerEnvironment> serverEnvironment = await controller.GetServerEnvironmentCollection(resetCache).ConfigureAwait(continueOnCapturedContext: true);
                // The prompt entry has only its Name set and sits at index 0, so the real servers
                // start at index 1.
                serverEnvironment.Insert(index: 0,
                    new ModelServerEnvironment { Name = LanguageResolver.LoginSelectServer });

                // A new collection instance replaces the old one, so anything holding the previous
                // Collection does not see the update.
                _collection = new MvxObservableCollection<ModelServerEnvironment>(serverEnvironment);
                return _collection;
            }
            catch (Exception ex)
            {
                // A null list from the controller throws on Insert and also ends up here, giving a
                // null result.
                ErrorHandler.HandleError("Failed to retrieve server URLs!", ex, nameof(ServerUrls), nameof(GetServersAsync), true);
            }

            return null;
        }
    }
}

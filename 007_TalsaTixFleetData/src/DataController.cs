/*
 * Reads and writes the fleet app's organisations, sites, server environments and user pictures,
 * and keeps them in a local Akavache store that is refreshed once per day. Each list is held in an
 * in-memory field, then in the store under a fixed key, and fetched from the web API client only
 * when both are empty. A companion key "<key>_date_updated" records the day a list was stored;
 * IsCacheExpired reads it and BackgroundLoadData writes it, so lists are refreshed in the
 * background on the first read of each new day. Selections such as the chosen organisation and
 * sites live under separate keys, and the Selected flag on fetched entities is rebuilt from them.
 * Switching organisation clears the dependent lists and in-memory fields before sites for the new
 * organisation are loaded.
 */
using Akavache;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;

using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using Newtonsoft.Json;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.System;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Fleet.Utilities.Platform.Files;

namespace TalsaTix.Fleet.Data
{
    public partial class DataController : IDataController
    {
        /// <summary>
        /// Wrapper over the local store; every key read and written in this class goes through it.
        /// </summary>
        private readonly ICacheManager cacheManager;
        private readonly ITalsaTixFleetMobileApiClient apiDataService;
        private readonly ISystemConfiguration platformCapabilities;
        private readonly IUserSettings userSettings;

        /// <summary>
        /// In-memory copies of stored lists, checked before the store; a null or empty list makes
        /// the next read go to the store or the API.
        /// </summary>
        private List<OrganisationEntity> orgListCache;
        private List<SiteEntity> sitesForOrgListCache;
        private List<AssetEntity> assetListCache;
        private List<DriverEntity> driverListCache;

        /// <summary>
        /// Created with an initial and maximum count of 1, so only one caller can hold it at a
        /// time.
        /// </summary>
        readonly SemaphoreSlim getAssetLockAsync = new SemaphoreSlim(1, 1);
        readonly int selectAllAssetsLimit = 50;
        readonly int selectAllDriversLimit = 50;
        readonly int selectAllEventsLimit = 50;

        #region Data Controller

        /// <summary>
        /// The order matters: ApplicationName is set before EnsureInitialized, and LocalMachine is
        /// then replaced with the store from fileHelper, so later calls in this class use that
        /// store. Vacuum removes expired entries from it at startup.
        /// </summary>
        public DataController(ICacheManager cacheManager, ITalsaTixFleetMobileApiClient apiDataService,
                              ISystemConfiguration platformCapabilities,
                              IUserSettings userSettings, IFileHelper fileHelper)
        {
            this.cacheManager = cacheManager;
            this.apiDataService = apiDataService;
            this.platformCapabilities = platformCapabilities;
            this.userSettings = userSettings;
            BlobCache.ApplicationName = "c560h37bi802p723o1978";
            BlobCache.EnsureInitialized();
            BlobCache.LocalMachine = fileHelper.FetchBlobCache();
            BlobCache.LocalMachine.Vacuum();
        }

        /// <summary>
        /// Empties the store by invalidating every key, then vacuums it to reclaim the freed space.
        /// </summary>
        public void RecreateDatabase()
        {
            BlobCache.LocalMachine.InvalidateAll();
            BlobCache.LocalMachine.Vacuum();
        }

        /// <summary>
        /// The result is the inverse of the stored flag: once SetupFirstTimeFor_17_15 has stored
        /// true, this returns false.
        /// </summary>
        public async Task<bool> IsFirstTimeFor_17_15()
        {
            var isFirstTime = await cacheManager.GetObject<bool>("FirstTime");

            return !isFirstTime;
        }

        /// <summary>
        /// Clears out all the data and selections in the cache
        /// </summary>
        public async Task ClearCache()
        {
            // Clear all data
            await ClearUserData();
            // Clear all selections
            await ClearSelections();

            #region Clean up notifications to avoid unnecessary space taken up in the LocalMachine.db

            await ClearNotificationsFromCache();
            await ClearNotificationRulesFromCache();

            #endregion
        }

        /// <summary>
        /// Sets the FirstTime flag so we know not to show the refresh data dialog to tell user
        /// that this is a new feature
        /// </summary>
        public async Task SetupFirstTimeFor_17_15()
        {
            // Set FirstTime = true if no such key exists in the cache, NOTE that this key will never expire so that
            // we can use it to check if it is the first time the app has been used.
            await cacheManager.InsertObject("FirstTime", true, CacheExpiry.Never);
        }

        /// <summary>
        /// Returns whatever count is stored under "AssetListCount"; ClearAssets and ClearUserData
        /// invalidate it together with "AssetList".
        /// </summary>
        public async Task<int?> FetchAssetCountForOrg()
        {
            var assetCountCache = await cacheManager.GetObject<int?>("AssetListCount");
            return assetCountCache;
        }

        /// <summary>
        /// Stores the result in userSettings.HasSelections as well as returning it; it is true when
        /// at least one asset or driver is selected.
        /// </summary>
        public async Task<bool> HasSelections()
        {
            var assetCount = await GetSelectedAssetCount();
            var driverCount = await GetSelectedDriverCount();
            userSettings.HasSelections = (assetCount > 0 || driverCount > 0);
            return userSettings.HasSelections;
        }

        /// <summary>
        /// Delegates to the cache manager; unlike IsCacheExpired, it does not read the
        /// "_date_updated" stamp.
        /// </summary>
        public async Task<bool> IsExpired<TResult>(string key)
        {
            return await cacheManager.IsExpiredInLocalStore<TResult>(key);
        }

        public bool IsConnected()
        {
            return platformCapabilities.HasNetworkConnection(); ;
        }

        /// <summary>
        /// Clears out the data but not the selections in the cache
        /// </summary>
        public async Task ClearUserData()
        {
            // The organisation list and its date stamp are removed, so the next
            // GetOrganisationsForUser reads from the API and the background check sees no stamp.
            await ClearSitesCache();
            await cacheManager.InvalidateTwoObjectsInCache("AssetList", "AssetListCount");
            await cacheManager.Invalidate("DriverList");
            await cacheManager.Invalidate("EventList");
            await cacheManager.Invalidate("NotificationList");
            await cacheManager.Invalidate("NotificationsList");
            await cacheManager.Invalidate("NotificationRuleList");
            await cacheManager.Invalidate("OrganisationList");
            await ClearDateUpdated("OrganisationList");
            await ClearTwoDateUpdatedAsync("AssetList", "AssetListCount");
            await ClearDateUpdated("DriverList");
            await ClearDateUpdated("EventList");

            // Reset the passed-in list
            orgListCache = null;
            // Nulling the fields matters: without it the in-memory lists would still be returned
            // after the stored copies are gone.
            assetListCache = null;
            sitesForOrgListCache = null;
        }

        /// <summary>
        /// Clear the selections
        /// </summary>
        public async Task ClearSelections()
        {
            // Also invalidates "FirstTime", so after this call the flag written by
            // SetupFirstTimeFor_17_15 is no longer stored.
            await cacheManager.Invalidate("SelectedAssets");
            await cacheManager.Invalidate("SelectedDrivers");
            await cacheManager.Invalidate("SelectedEvents");
            await cacheManager.Invalidate("SelectedOrganisation");
            await cacheManager.Invalidate("SelectedSites");
            await cacheManager.Invalidate("NotificationsList");
            await cacheManager.Invalidate("NotificationRuleList");
            await cacheManager.Invalidate("NotificationList");
            await cacheManager.Invalidate("FirstTime");
        }

        public async Task ClearSitesCache()
        {
            // Invalidates each key that GetCacheKeys returns for "SiteList"; the per-organisation
            // site lists are stored under CacheKey.SiteListKey(orgId).
            var keys = await cacheManager.GetCacheKeys("SiteList");
            keys.ForEach(k => cacheManager.Invalidate(k));
        }

        /// <summary>
        /// Clears both the in-memory asset list and the stored list and count, so the next read
        /// cannot return stale assets.
        /// </summary>
        public async Task ClearAssets()
        {
            //Reset Cache
            assetListCache = null;
            await cacheManager.InvalidateTwoObjectsInCache("AssetList", "AssetListCount");
        }

        public async Task ClearTripsForFavourite(long favouriteId)
        {
            // Trips are stored per favourite, for example favourite 42 under "trips_42".
            var keyTrips = $"trips_{favouriteId}";
            await cacheManager.Invalidate(keyTrips);
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Removes the daily stamp for a key, so IsCacheExpired treats that list as expired.
        /// </summary>
        private async Task ClearDateUpdated(string cacheKey)
        {
            await cacheManager.Invalidate($"{cacheKey}_date_updated");
        }

        private async Task ClearTwoDateUpdatedAsync(string cacheKey1, string cacheKey2)
        {
            await cacheManager.Invalidate($"{cacheKey1}_date_updated");
            await cacheManager.Invalidate($"{cacheKey2}_date_updated");
        }

        /// <summary>
        /// A missing stamp (default DateTime) counts as expired. Otherwise only the calendar date
        /// is compared: a stamp from 23:59 yesterday is expired today, and one from 00:01 today is
        /// not.
        /// </summary>
        private async Task<bool> IsCacheExpired(string cacheKey)
        {
            var lastUpdatedDate = await cacheManager.GetObject<DateTime>($"{cacheKey}_date_updated");

            var isExpired = true;
            // Guards the default value, which the store yields when no stamp exists.
            if (lastUpdatedDate != default(DateTime))
            {
                isExpired = DateTime.Today > lastUpdatedDate.Date;
            }

            return isExpired;
        }

        /// <summary>
        /// Stamps today's date, then reads the key or runs func to fill it, and returns the value.
        /// On failure the stamp is set one year back so IsCacheExpired reports expired next time,
        /// the error is reported, and default(T) is returned; unauthorized errors are rethrown to
        /// the caller instead.
        /// </summary>
        private async Task<T> BackgroundLoadData<T>(string cacheKey, Func<Task<T>> func, T localCache)
        {
            // Set the updated date first so that we can update this value BEFORE the end of the day.
            await cacheManager.InsertObject($"{cacheKey}_date_updated", DateTime.Today, CacheExpiry.Never);

            // Because the stamp is written first, a failed fetch must overwrite it, or the list
            // would be treated as fresh until the next day.
            try
            {
                localCache = await cacheManager.GetOrFetchObject<T>(cacheKey, func, CacheExpiry.Never, false);
                return localCache;
            }
            catch (Exception ex)
            {
                // Fresh logon, maintain logged-in state recovery after manual logout
                if (ex is TalsaTixMobileUnauthorizedException) throw ex;

                // Change the updated date to too long ago so that we try to fetch new data the next time
                await cacheManager.InsertObject($"{cacheKey}_date_updated", DateTime.Now.AddYears(-1), CacheExpiry.Never);
                // The final argument is passed as true; the reported name is this class's runtime
                // type.
                ErrorHandler.HandleError(LanguageResolver.BackgroundLoadDataError, ex, GetType().Name, Utility.GetMethodName("BackgroundLoadData"), true);
            }

            return default(T);
        }


        #endregion

        #region SystemUser

        /// <summary>
        /// Always calls the API; the picture is not cached and is mapped to UserPictureEntity.
        /// </summary>
        public async Task<UserPictureEntity> GetUserPicture(long userId)
        {
            var userPicture = await apiDataService.GetSystemUserPictureByIdAsync(userId);
            return userPicture.Map<UserPictureEntity>();
        }

        #endregion

        #region ServerEnvironments

        /// <summary>
        /// With resetCache the stored list is invalidated so it is fetched again; otherwise a
        /// stored list is reused until its one-day expiry.
        /// </summary>
        public async Task<List<ModelServerEnvironment>> GetServerEnvironmentCollection(bool resetCache)
        {
            var servers = new List<ModelServerEnvironment>();

            if (resetCache)
                cacheManager.Invalidate("ServersList");

            // GetOrFetchObject runs GetServerEnvironmentCollectionApi only when "ServersList" has
            // no stored value.
            servers = (await cacheManager.GetOrFetchObject("ServersList", GetServerEnvironmentCollectionApi, CacheExpiry.OneDay, false)).ToList();

            return servers;
        }

        private async Task<List<ModelServerEnvironment>> GetServerEnvironmentCollectionApi()
        {
            var servers = await apiDataService.GetServerEnvironmentCollectionAsync();

            return servers.ToList();

        }
        #endregion

        #region Organisations

        /// <summary>
        /// Returns the in-memory list when it has entries; otherwise loads from the store or the
        /// API, then starts a background task that is not awaited. The returned list is the one
        /// loaded here; the daily refresh updates only the stored copy.
        /// </summary>
        public async Task<List<OrganisationEntity>> GetOrganisationsForUser(bool fetchFromApi = false)
        {
            if (fetchFromApi)
            {
                // Forcing a fetch drops both copies, so GetOrFetchObject below must call
                // GetOrgsFromApi.
                orgListCache = null;
                await cacheManager.Invalidate("OrganisationList");
            }

            if (orgListCache == null || orgListCache.Count == 0)
            {
                orgListCache = await cacheManager.GetOrFetchObject("OrganisationList",
                                                                   GetOrgsFromApi, CacheExpiry.Never, false);
                // Runs on a pool thread without being awaited, so this method returns before the
                // daily check finishes.
                Task.Run(async () =>
                {
                    // Get any new data at the beginning of each day
                    if (await IsCacheExpired("OrganisationList"))
                    {
                        // A list stamped on an earlier day is dropped, so that the refresh fetches it anew.
                        if (await cacheManager.GetObject<DateTime>("OrganisationList_date_updated") != default)
                            await cacheManager.Invalidate("OrganisationList");
                        // The passed list is only used inside BackgroundLoadData; it does not
                        // replace orgListCache here.
                        await BackgroundLoadData("OrganisationList", GetOrgsFromApi, orgListCache);
                    }
                });
            }
            return orgListCache;
        }

        /// <summary>
        /// Maps the API result and sets Selected on the organisation whose Id matches the stored
        /// selection; if the selected organisation is no longer in the result, none is marked.
        /// </summary>
        private async Task<List<OrganisationEntity>> GetOrgsFromApi()
        {
            var orgsFromApi = await apiDataService.GetOrganisationCollectionByUserIdAsync();
            var orgs = orgsFromApi.Map<List<OrganisationEntity>>();
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                var orgToSelect = orgs.FirstOrDefault(x => x.Id == selectedOrg.Id);
                if (orgToSelect != null)
                {
                    orgToSelect.Selected = true;
                }
            }
            return orgs;
        }

        /// <summary>
        /// Reads straight from the API and returns its model without mapping or caching.
        /// </summary>
        public async Task<ModelOrganisationDetail> GetOrganisationDetailByIdAsync(long orgId)
        {

            var orgDetails = await apiDataService.GetOrganisationDetailByIdAsync(orgId);

            return orgDetails;
        }

        /// <summary>
        /// Get the selected organisation from cache. This function differentiates 'no org selected' from 'error' by
        /// returning a null OrganisationEntity for 'org not selected', and when there's an error, it does not catch
        /// the exception.
        /// </summary>
        /// <returns></returns>
        public async Task<OrganisationEntity> GetSelectedOrganisationAsync()
        {
            // ConfigureAwait(false) lets the continuation resume on any thread, so callers must
            // not rely on returning to the UI thread.
            return await cacheManager.GetObject<OrganisationEntity>("SelectedOrganisation").ConfigureAwait(false);
        }

        /// <summary>
        /// Validates if User has selected an organisation and if the selected organisation still exists on server side
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ValidateSelectedOrganisationAsync(bool removeOldSelection)
        {
            // No stored selection counts as valid, so the method returns true without calling the
            // API.
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg == null)
                return true;

            // Forces an API fetch, which also replaces the stored organisation list and restarts
            // its daily check.
            var updatedOrgList = await GetOrganisationsForUser(true); //fetch from API
            var selectedOrgFound = updatedOrgList.FirstOrDefault(o => o.Id == selectedOrg.Id);

            // The selection is cleared only when the caller passes removeOldSelection; either way
            // false is returned.
            if (selectedOrgFound == null)
            {
                if (removeOldSelection)
                {
                    await cacheManager.Invalidate("SelectedOrganisation");
                }
                return false;
            }
            return true;
        }


        /// <summary>
        /// Saves the selected organisation in the cache
        /// </summary>
        /// <param name="selectedOrg"></param>
        /// <returns></returns>
        public async Task SaveOrgSelection(OrganisationEntity selectedOrg)
        {
            // The dependent lists are cleared before anything else, so data from the previous
            // organisation is not shown with the new one.
            await ResetSelectionsAndCacheFromOrgSwitch();

            // Reads the current organisation list, from memory if it has entries, before the
            // selection is replaced.
            var allOrgs = await GetOrganisationsForUser();
            var oldSelectedOrg = await GetSelectedOrganisationAsync();

            // Removes stored trips on each organisation switch.
            await DeleteTripsFromCache();

            // Reset and de-select Selected checkbox of old organisation
            if (oldSelectedOrg != null)
            {
                // The old organisation may have gone from the list, so its flag is cleared only if
                // it is found.
                var oldSelectedOrgValid = allOrgs.FirstOrDefault(x => x.Id == oldSelectedOrg.Id);
                if (oldSelectedOrgValid != null)
                {
                    oldSelectedOrgValid.Selected = false;
                }
            }
            // Set the Selected checkbox of selected organisation
            allOrgs.First(x => x.Id == selectedOrg.Id).Selected = true;


            // Invalidating first means GetOrFetchObject finds no value and stores allOrgs, which
            // carries the updated Selected flags.
            await cacheManager.Invalidate("OrganisationList");
            await cacheManager.GetOrFetchObject("OrganisationList", async () => allOrgs, CacheExpiry.Never, false);
            orgListCache = allOrgs;
            // The same invalidate-then-fetch pattern stores the new selection under
            // "SelectedOrganisation".
            await cacheManager.Invalidate("SelectedOrganisation");
            // Save the selected Organisation
            await cacheManager.GetOrFetchObject("SelectedOrganisation", async () => selectedOrg, CacheExpiry.Never, false);

            // Automatically select all Sites in the new organisation
            sitesForOrgListCache = null; // So that we definitely re-fetch from the server
            // Loads and stores the new organisation's sites; the call clears nothing for the old
            // organisation.
            await GetSitesByOrgId(selectedOrg.Id);
        }

        /// <summary>
        /// Clears the in-memory and stored asset, driver and event lists and the dashboard site
        /// selection; the stored organisation list and site selections are kept.
        /// </summary>
        private async Task ResetSelectionsAndCacheFromOrgSwitch()
        {
            sitesForOrgListCache = null;
            assetListCache = null;
            driverListCache = null;

            await cacheManager.InvalidateTwoObjectsInCache("AssetList", "AssetListCount");
            await cacheManager.Invalidate("DriverList");
            await cacheManager.Invalidate("EventList");
            await cacheManager.Invalidate("SelectedDashboardSites");
        }

        /// <summary>
        /// Starts at 2 and keeps that value only when the organisation list is null; otherwise it
        /// returns the list's count, which may be 0.
        /// </summary>
        public async Task<int> GetOrganisationCount()
        {
            var count = 2;
            var orgs = await GetOrganisationsForUser();
            if (orgs != null)
            {
                count = orgs.Count;
            }
            return count;
        }

        #endregion

        #region Sites

        /// <summary>
        /// Without an argument the stored selection is used, and only in that case are user
        /// settings updated from the result. If no organisation is available, null is returned
        /// without an API call.
        /// </summary>
        public async Task<ModelSystemUserOrgSession> GetSystemUserOrgSessionAsync(OrganisationEntity organisationEntity = null)
        {
            var useSelectedOrg = false;
            if (organisationEntity == null)
            {
                organisationEntity = await GetSelectedOrganisationAsync();
                useSelectedOrg = true;
            }
            ModelSystemUserOrgSession systemUserOrgSession = null;

            if (organisationEntity != null)
            {
                systemUserOrgSession = await apiDataService
                    .ReloadSystemUserOrgSessionAsync(organisationEntity.Id, organisationEntity.EnvironmentName,
                                                 organisationEntity.PlatformType).ConfigureAwait(false);
            }

            if (systemUserOrgSession != null && useSelectedOrg)
            {
                userSettings.SystemUserType = systemUserOrgSession.SystemUserType;
                // The feature value is converted with Convert.ToBoolean, so a string feature must
                // read "True" or "False", or the conversion throws FormatException.
                if (systemUserOrgSession?.OrganisationDetail?.Features != null && systemUserOrgSession.OrganisationDetail.Features.TryGetValue("HasUSARulesetInUse", out var hasUSARuleInUse))
                    userSettings.HasUSARulesetInUse = Convert.ToBoolean(hasUSARuleInUse);
            }

            return systemUserOrgSession;
        }

        /// <summary>
        /// Returns null when the API returns null. Otherwise each site whose Id appears in the
        /// stored site selections is marked Selected; selections are matched by Id alone, whatever
        /// their organisation.
        /// </summary>
        private async Task<List<SiteEntity>> GetSitesFromApi(long orgId)
        {
            var sitesByOrgApi = await apiDataService.GetSiteCollectionByOrgIdAsync(orgId);

            List<SiteEntity> sites = null;

            if (sitesByOrgApi != null)
            {
                sites = sitesByOrgApi.Map<List<SiteEntity>>();

                if (sites != null)
                {
                    var selectedSites = await GetAllSiteSelections();
                    if (selectedSites != null)
                    {
                        foreach (var site in selectedSites)
                        {
                            var siteToSelect = sites.FirstOrDefault(x => x.Id == site.Id);
                            if (siteToSelect != null)
                            {
                                siteToSelect.Selected = true;
                            }
                        }
                    }
                }
            }
            return sites;
        }

        /// <summary>
        /// Always calls the API and does not touch the site caches; a null response gives null.
        /// </summary>
        public async Task<List<SiteEntity>> GetSitesForUser()
        {
            var orgAndSites = await apiDataService.GetOrgAndSiteCollectionByUserIdAsync();
            return orgAndSites?.SiteCollection.Map<List<SiteEntity>>();
        }

        /// <summary>
        /// The in-memory list is not keyed by organisation: when it has entries, it is returned for
        /// any orgId unless ignoreCache is set. SaveOrgSelection and
        /// ResetSelectionsAndCacheFromOrgSwitch null it before an organisation switch.
        /// </summary>
        public async Task<List<SiteEntity>> GetSitesByOrgId(long orgId, bool ignoreCache = false)
        {
            if ((sitesForOrgListCache == null || (sitesForOrgListCache != null && sitesForOrgListCache.Count == 0)) || ignoreCache)
            {
                if (ignoreCache)
                    await cacheManager.Invalidate(CacheKey.SiteListKey(orgId));

                var cachedResults = await cacheManager.GetOrFetchObject(CacheKey.SiteListKey(orgId), () => GetSitesFromApi(orgId));
                // Selected sites come first, then by name: [B, A selected, C selected] becomes [A,
                // C, B].
                sitesForOrgListCache = cachedResults?.OrderByDescending(x => x.Selected).ThenBy(x => x.Name).ToList();
                // The background refresh passes the in-memory list as the fetch function, so it
                // stamps today's date and stores that list instead of calling GetSitesFromApi.
                Task.Run(async () =>
                {
                    // Get any new data at the beginning of each day
                    if (await IsCacheExpired(CacheKey.SiteListKey(orgId)))
                        await BackgroundLoadData(CacheKey.SiteListKey(orgId), async () => sitesForOrgListCache, sitesForOrgListCache);
                });
            }

            return sitesForOrgListCache;
        }

        /// <summary>
        /// Returns null when no organisation is selected or the Id is not found. The selected
        /// organisation's sites are loaded only when the in-memory list is null; an existing list
        /// is searched as it stands.
        /// </summary>
        public async Task<SiteEntity> GetSiteById(long id)
        {
            SiteEntity site = null;
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                if (sitesForOrgListCache == null)
                {
                    var cachedResults = await cacheManager.GetOrFetchObject(CacheKey.SiteListKey(selectedOrg.Id), () => GetSitesFromApi(selectedOrg.Id));
                    sitesForOrgListCache = cachedResults?.OrderByDescending(x => x.Selected).ThenBy(x => x.Name).ToList();
                }
                if (sitesForOrgListCache != null)
                {
                    site = sitesForOrgListCache.FirstOrDefault(x => x.Id == id);
                }

            }
            return site;
        }

        /// <summary>
        /// The fetch function returns null, so a missing "SelectedSites" key gives null rather than
        /// an API call. Stored selections are then filtered to the given organisation, for example
        /// to org 7's sites only.
        /// </summary>
        public async Task<List<SiteEntity>> GetSiteSelectionsByOrgId(long orgId)
        {
            var sites = await cacheManager.GetOrFetchObject<List<SiteEntity>>("SelectedSites", async () => null
            );

            if (sites != null)
            {
                sites = sites.Where(x => x.OrgId == orgId).ToList();
            }
            return sites;

        }

        /// <summary>
        /// Returns the selections for all organisations unfiltered, or null when nothing has been
        /// stored.
        /// </summary>
        public async Task<List<SiteEntity>> GetAllSiteSelections()
        {
            return await cacheManager.GetOrFetchObject<List<SiteEntity>>("SelectedSites", async () => null
            );
        }

        #endregion
    }
}

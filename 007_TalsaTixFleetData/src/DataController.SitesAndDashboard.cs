using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;

namespace TalsaTix.Fleet.Data
{
    public partial class DataController : IDataController
    {
        #region Site Selections

        /// <summary>
        /// Save the sites to cache
        /// </summary>
        /// <param name="sites"></param>
        public async Task SaveSiteSelections(List<SiteEntity> sites)
        {
            // A null or empty list does nothing, so no cache entry is touched.
            if (sites != null && sites.Count > 0)
            {
                var selectedOrg = await this.GetSelectedOrganisationAsync();
                var allSites = await GetSitesByOrgId(selectedOrg.Id);
                foreach (var site in sites)
                {
                    // Sites not found in the organisation's list are skipped here, but they still
                    // take part in the "SelectedSites" merge below.
                    var siteInAll = allSites.FirstOrDefault(x => x.Id == site.Id);
                    if (siteInAll != null)
                    {
                        siteInAll.Selected = site.Selected;
                    }
                }

                // The whole organisation list is written back, so the Selected flags of sites not
                // in this batch keep their stored values.
                await this.cacheManager.InsertObject(CacheKey.SiteListKey(selectedOrg.Id), allSites, CacheExpiry.Never);

                // set the field cache values for the get method.
                this.sitesForOrgListCache = allSites?.OrderByDescending(x => x.Selected).ThenBy(x => x.Name).ToList();
                var getAllSelected = await GetAllSiteSelections();

                var allSiteSelections = getAllSelected;

                if (allSiteSelections != null)
                {
                    foreach (var site in sites)
                    {
                        // Any existing entry for a site in this batch is dropped before the
                        // selected ones are added back, whether that site is selected or not. For
                        // example, saved {1,2} plus a batch of [2 unselected, 3 selected] gives
                        // {1,3}.
                        allSiteSelections.RemoveAll(x => x.Id == site.Id);
                    }
                }
                else
                {
                    allSiteSelections = new List<SiteEntity>();
                }

                // Only selected sites from the batch go back in, so unselected sites in the batch
                // end up absent from "SelectedSites".
                allSiteSelections.AddRange(sites.Where(x => x.Selected));

                // Invalidate first because GetOrFetchObject only runs its fetch when the key is
                // missing. Removing the key makes the fetch run and store the new list, so this
                // pair acts as an overwrite of "SelectedSites".
                await this.cacheManager.Invalidate("SelectedSites");
                // The stored value is the merged list built above, not the sites passed in.
                await this.cacheManager.GetOrFetchObject("SelectedSites", async () => { return allSiteSelections; }, CacheExpiry.Never);
            }
        }

        /// <summary>
        /// Get the saved site Ids for the dashboard
        /// </summary>
        public async Task<List<long>> GetDashboardSiteSelections()
        {
            // When nothing has been saved, the fetch supplies null, so callers must handle a null
            // list.
            return await this.cacheManager.GetOrFetchObject("SelectedDashboardSites", async () => { return (List<long>)null; }, CacheExpiry.Never);
        }

        /// <summary>
        /// Save Dashboard site selections
        /// </summary>
        /// <param name="siteIds"></param>
        public async Task SaveDashboardSiteSelections(List<long> siteIds)
        {
            await this.cacheManager.Invalidate("SelectedDashboardSites");
            // Same invalidate-then-fetch overwrite as for "SelectedSites". Passing null stores
            // null, which later reads return as "no selection".
            await this.cacheManager.GetOrFetchObject("SelectedDashboardSites", async () => { return siteIds; }, CacheExpiry.Never);
        }

        /// <summary>
        /// Gets the Dashboard date selection for SelectedDateType
        /// </summary>
        /// <returns>CoreEnums.SelectedDateType</returns>
        public async Task<CoreEnums.SelectedDateType> GetDashboardDateSelection()
        {
            // Monthly is the default when no date selection has been saved yet.
            return await this.cacheManager.GetOrFetchObject("SelectedDashboardDate", async () => { return CoreEnums.SelectedDateType.Monthly; }, CacheExpiry.Never);
        }

        /// <summary>
        /// Saves the Dashboard date selection for SelectedDateType
        /// </summary>
        public async Task SaveDashboardDateSelection(CoreEnums.SelectedDateType dateSelection)
        {
            await this.cacheManager.Invalidate("SelectedDashboardDate");
            // Invalidate first so the new value replaces the stored one rather than being ignored.
            await this.cacheManager.GetOrFetchObject("SelectedDashboardDate", async () => { return dateSelection; }, CacheExpiry.Never);
        }

        /// <summary>
        /// Gets the driving event count data from the service
        /// </summary>
        /// <param name="entityType">EntityType</param>
        /// <param name="selectedDateType">DateType</param>
        /// <param name="selectedSiteIdCollection">List of Site Ids</param>
        /// <returns>ModelDashboardDrivingEventTypeCollection</returns>
        public async Task<ModelDashboardDrivingEventTypeCollection> GetDrivingEventsAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType, List<long> selectedSiteIdCollection)
        {
            return await this.apiDataService.GetDrivingEventCollectionAsync(entityType, selectedDateType, selectedSiteIdCollection);
        }

        /// <summary>
        /// Gets Driving Event Type Details by Id
        /// </summary>
        /// <param name="eventTypeId">long</param>
        /// <param name="entityType">CoreEnums.EntityType</param>
        /// <param name="selectedDateType">CoreEnums.SelectedDateType</param>
        /// <param name="selectedSiteIdCollection">List of Site Ids</param>
        /// <returns>ModelDashboardDrivingEventTypeDetailCollection</returns>
        public async Task<ModelDashboardDrivingEventTypeDetailCollection> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType, List<long> selectedSiteIdCollection)
        {
            return await this.apiDataService.GetDrivingEventDetailsCollectionByIdAsync(eventTypeId, entityType, selectedDateType, selectedSiteIdCollection);
        }

        /// <summary>
        /// Gets the Average Trip Duration from the service
        /// </summary>
        /// <param name="entityType">CoreEnums.EntityType</param>
        /// <param name="selectedDateType">CoreEnums.SelectedDateType</param>
        /// <param name="selectedSiteIdCollection">List of Site Ids</param>
        /// <returns>ModelDashboardTripDurationCollection</returns>
        public async Task<ModelDashboardTripDurationCollection> GetAverageTripDurationCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType, List<long> selectedSiteIdCollection)
        {
            return await this.apiDataService.GetTripDurationCollectionAsync(entityType, selectedDateType, selectedSiteIdCollection);
        }

        /// <summary>
        /// Gets the Average Trip Duration from the service grouped by type
        /// </summary>
        /// <param name="entityType">CoreEnums.EntityType</param>
        /// <param name="selectedDateType">CoreEnums.SelectedDateType</param>
        /// <param name="selectedSiteIdCollection">List of Site Ids</param>
        /// <returns>ModelDashboardTripDurationDetailCollection</returns>
        public async Task<ModelDashboardTripDurationDetailCollection> GetAverageTripDurationDetailsCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType, List<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            return await this.apiDataService.GetTriDurationDetailsCollectionByIdAsync(entityType, selectedDateType, selectedSiteIdCollection, dayStart, dayEnd);
        }

        /// <summary>
        /// Gets the Average Trip Distance from the service
        /// </summary>
        /// <param name="entityType">CoreEnums.EntityType</param>
        /// <param name="selectedDateType">CoreEnums.SelectedDateType</param>
        /// <param name="selectedSiteIdCollection">List of Site Ids</param>
        /// <returns>ModelDashboardTripDistanceCollection</returns>
        public async Task<ModelDashboardTripDistanceCollection> GetAverageTripDistanceCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType, List<long> selectedSiteIdCollection)
        {
            return await this.apiDataService.GetTripDistanceCollectionAsync(entityType, selectedDateType, selectedSiteIdCollection);
        }

        /// <summary>
        /// Gets the Average Trip Distance from the service grouped by type
        /// </summary>
        /// <param name="entityType">CoreEnums.EntityType</param>
        /// <param name="selectedDateType">CoreEnums.SelectedDateType</param>
        /// <param name="selectedSiteIdCollection">List of Site Ids</param>
        /// <returns>ModelDashboardTripDistanceDetailCollection</returns>
        public async Task<ModelDashboardTripDistanceDetailCollection> GetAverageTripDistanceDetailsCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType selectedDateType, List<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd)
        {
            return await this.apiDataService.GetTripDistanceDetailsCollectionByIdAsync(entityType, selectedDateType, selectedSiteIdCollection, dayStart, dayEnd);
        }

        /// <summary>
        /// Save a site to cache
        /// </summary>
        /// <param name="site"></param>
        public async Task SaveSiteSelection(SiteEntity site)
        {
            // Uses the site's own OrgId, not the selected organisation, so the site list of that
            // organisation is the one updated.
            var allSites = await GetSitesByOrgId(site.OrgId);
            var siteToChange = allSites.FirstOrDefault(x => x.Id == site.Id);
            if (siteToChange != null)
            {
                siteToChange.Selected = site.Selected;
            }

            // The full list is written back with only this site's Selected flag changed.
            await this.cacheManager.InsertObject(CacheKey.SiteListKey(site.OrgId), allSites, CacheExpiry.Never);

            // set the field cache values for the get method.
            this.sitesForOrgListCache = allSites?.OrderByDescending(x => x.Selected).ThenBy(x => x.Name).ToList();
            var getAllSelected = await GetAllSiteSelections();

            var allSiteSelections = getAllSelected;

            if (allSiteSelections != null)
            {
                // A selected site is appended without checking whether an entry with the same Id
                // is already present.
                if (site.Selected)
                {
                    allSiteSelections.Add(site);
                }
                else
                {
                    // Only the first entry with a matching Id is removed.
                    var index = allSiteSelections.FindIndex(x => x.Id == site.Id);
                    if (index >= 0)
                    {
                        allSiteSelections.RemoveAt(index);
                    }
                }
            }
            else
            {
                // With no saved selections yet, the list starts with just this site.
                allSiteSelections = new List<SiteEntity> { site };
            }

            await this.cacheManager.Invalidate("SelectedSites");
            // Invalidate and fetch again to overwrite the stored selections with the updated list.
            await this.cacheManager.GetOrFetchObject("SelectedSites", async () => { return allSiteSelections; }, CacheExpiry.Never);
        }

        /// <summary>
        /// Select all sites for the selected org
        /// </summary>
        public async Task SelectAllSitesForOrg()
        {
            var selectedOrg = await this.GetSelectedOrganisationAsync();
            // With no selected organisation nothing changes.
            if (selectedOrg != null)
            {
                var sites = await GetSitesByOrgId(selectedOrg.Id);
                if (sites != null)
                {
                    foreach (var site in sites)
                    {
                        // The flags are set on the list returned by GetSitesByOrgId, and
                        // SaveSiteSelections then copies them onto the cached list and adds every
                        // site to "SelectedSites".
                        site.Selected = true;
                    }

                    await SaveSiteSelections(sites);
                }
            }
        }

        /// <summary>
        /// Get the count of sites for the given orgid
        /// </summary>
        /// <param name="orgId"></param>
        public async Task<int> GetSiteCount(long orgId)
        {
            var sites = await GetSitesByOrgId(orgId);
            // A missing site list counts as zero rather than failing.
            return sites == null ? 0 : sites.Count;
        }

        /// <summary>
        /// Get the count of selected sites for the given orgid
        /// </summary>
        /// <param name="orgId"></param>
        public async Task<int> GetSelectedSiteCount(long orgId)
        {
            var sites = await GetSitesByOrgId(orgId);
            // A missing site list gives zero selected.
            return sites == null ? 0 : sites.Count(s => s.Selected);
        }
        #endregion SiteSelections

        #region Assets Selections
        /// <summary>
        /// Get the assets for the selected org
        /// </summary>
        /// <param name="fetchFromApi"></param>
        public async Task<List<AssetEntity>> GetAssetsForOrg(bool fetchFromApi = false, int selectAllLimit = -1)
        {
            var assetLockTaken = false;
            try
            {
                if (fetchFromApi)
                {
                    // invalidate the asset list and objects count in cache
                    await cacheManager.InvalidateTwoObjectsInCache("AssetList", "AssetListCount");
                    // Clearing the in-memory copy makes the checks below reload from the service.
                    assetListCache = null;
                }

                if (assetListCache == null || assetListCache.Count == 0)
                {
                    // Double-checked load. The outer check skips the semaphore once the in-memory
                    // list is filled, and this inner check stops a second waiter from loading
                    // again after the first has filled it.
                    await getAssetLockAsync.WaitAsync().ConfigureAwait(false);
                    assetLockTaken = true;
                    if (assetListCache == null || assetListCache.Count == 0)
                    {
                        // On a cache miss this calls the service, and the result is stored with no
                        // expiry. Later calls read it from cache until the next forced fetch.
                        var assetsFromCache = await cacheManager.GetOrFetchObject("AssetList", async () => { return await GetAssetsFromApi(selectAllLimit); }, CacheExpiry.Never);

                        // The count is only written when its key is missing. Because a forced
                        // fetch removes both keys, the count is rewritten with the list.
                        await cacheManager.GetOrFetchObject("AssetListCount", async () => { return assetsFromCache.Count; }, CacheExpiry.Never);

                        // set the field cache values for the get method.
                        assetListCache = assetsFromCache?.OrderBy(x => x.Selected).ThenBy(x => x.Name).ToList();
                    }
                }

                // Started without awaiting, so the list is returned without waiting for
                // LoadCacheAssets. Its outcome is not observed here.
                Task.Run(async () => await cacheManager.LoadCacheAssets(assetListCache.Select(x => x.Id).ToList()));
            }
            catch
            {
                throw;
            }
            finally
            {
                // The semaphore is released only when this call acquired it. A call that found the
                // list already filled never waited, and it leaves the count as it is.
                if (assetLockTaken) getAssetLockAsync.Release();
            }

            return assetListCache;
        }

        public async Task<ModelAssetVinDetails> GetModelAssetVinDetails(string vinNumber)
        {
            var assetVinDetails = await apiDataService.GetAssetVinDetailsByVinNumberAsync(vinNumber);
            return assetVinDetails;
        }
        private async Task<List<AssetEntity>> GetAssetsFromApi(int selectAllLimit)
        {
            var assetsForOrg = new List<AssetEntity>();
            var selectedOrg = await GetSelectedOrganisationAsync();
            // Without a selected organisation an empty list is returned, and that empty list is
            // what gets cached under "AssetList".
            if (selectedOrg != null)
            {
                var assetsFromApi = await apiDataService.GetAssetCollectionByOrgIdAsync(selectedOrg.Id);
                assetsForOrg = assetsFromApi.Map<List<AssetEntity>>();
            }

            return assetsForOrg;
        }

        public async Task<List<LocationDetailEntity>> GetLocationsByOrgAsync()
        {
            try
            {
                var apiResponseData = await apiDataService.GetLocationCollectionByOrgIdAsync();
                // A null response is treated as no locations, so mapping always gets a list.
                if (apiResponseData == null) apiResponseData = new List<ModelLocationDetail>();
                var mappedLocations = apiResponseData.Map<List<LocationDetailEntity>>();
                return mappedLocations;
            }
            catch (Exception e)
            {
                // Errors are reported through ErrorHandler and the caller gets an empty list
                // instead of an exception.
                ErrorHandler.HandleError(LanguageResolver.GetLocationsError, e, GetType().Name,
                    Utility.GetMethodName(), true);
                return new List<LocationDetailEntity>();
            }

        }

        /// <summary>
        /// Get the assets for selected org and selected sites
        /// </summary>
        public async Task<List<AssetEntity>> GetAssetsForOrgAndSelectedSites()
        {
            var assets = new List<AssetEntity>();
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                // Uses the in-memory or cached asset list. No service call is forced here.
                var allAssetsForOrg = await GetAssetsForOrg();
                var selectedSites = await GetSiteSelectionsByOrgId(selectedOrg.Id);
                if (allAssetsForOrg != null)
                {
                    // With no selected sites the result is empty, not every asset of the
                    // organisation.
                    if (selectedSites != null && selectedSites.Count > 0)
                    {
                        foreach (var site in selectedSites)
                        {
                            // Assets are gathered site by site, so assets whose site is not
                            // selected are left out.
                            assets.AddRange(allAssetsForOrg.Where(x => x.SiteId == site.Id));
                        }
                    }
                }
            }

            // Selected assets come first, then by name. This is the reverse of the order kept in
            // the in-memory asset list.
            return assets?.OrderBy(d => !d.Selected).ThenBy(d => d.Name).ToList();
        }

        /// <summary>
        /// Get the selected assets for selected org and selected sites
        /// </summary>
        public async Task<List<AssetEntity>> GetSelectedAssetsForOrgAndSelectedSites()
        {
            List<AssetEntity> assets = new List<AssetEntity>();
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                var allAssetsForOrg = await GetAssetsForOrg();
                var selectedSites = await GetSiteSelectionsByOrgId(selectedOrg.Id);
                if (allAssetsForOrg != null)
                {
                    // Filters on each asset's own Selected flag from the asset list, not on the
                    // "SelectedAssets" cache entry.
                    var selectedAssets = allAssetsForOrg.Where(x => x.Selected);
                    if (selectedAssets != null)
                    {
                        if (selectedSites != null && selectedSites.Count > 0)
                        {
                            foreach (var site in selectedSites)
                            {
                                // Only assets that are both selected and on a selected site are
                                // returned.
                                assets.AddRange(selectedAssets.Where(x => x.SiteId == site.Id));
                            }
                        }
                    }
                }
            }

            // Sorted by name alone because every asset here is selected.
            return assets?.OrderBy(d => d.Name).ToList();
        }
        #endregion Assets Selections

        #region Asset Selections

        /// <summary>
        /// Get the asset selections
        /// </summary>
        public async Task<List<AssetEntity>> GetAllAssetSelections()
        {
            // Returns null when no asset selections have been saved.
            return await this.cacheManager.GetOrFetchObject("SelectedAssets", async () => { return (List<AssetEntity>)null; }, CacheExpiry.Never);
        }

        /// <summary>
        /// Get the asset selections by org
        /// </summary>
        public async Task<List<AssetEntity>> GetAssetSelectionsByOrgId(long orgId)
        {
            List<AssetEntity> selectionsByOrgId = null;
            // Reads the same "SelectedAssets" entry as GetAllAssetSelections.
            var allSelections = await this.cacheManager.GetOrFetchObject("SelectedAssets", async () => { return (List<AssetEntity>)null; }, CacheExpiry.Never);

            // A null result means nothing is saved, which is different from an empty list for an
            // organisation with no selections.
            if (allSelections != null)
            {
                selectionsByOrgId = allSelections.Where(x => x.OrgId == orgId).ToList();
            }

            return selectionsByOrgId;
        }

        /// <summary>
        /// Get the asset selections by sites and org
        /// </summary>
        public async Task<List<AssetEntity>> GetAssetSelectionsBySite(List<SiteEntity> selectedSites, long orgId)
        {
            List<AssetEntity> selectionsByOrgIdAndSite = null;
            var allSelections = await this.cacheManager.GetOrFetchObject("SelectedAssets", async () => { return (List<AssetEntity>)null; }, CacheExpiry.Never);

            if (allSelections != null)
            {
                // When selections exist, the result is a list, possibly empty. It is null only
                // when nothing is saved.
                selectionsByOrgIdAndSite = new List<AssetEntity>();
                foreach (var src in selectedSites)
                {
                    // Matches both site and organisation, so an asset saved under another
                    // organisation with the same site Id is excluded.
                    selectionsByOrgIdAndSite.AddRange(allSelections.Where(x => x.SiteId == src.Id && x.OrgId == orgId));
                }
            }

            return selectionsByOrgIdAndSite;
        }

        /// <summary>
        /// Get whether an asset selection has been made for the org
        /// </summary>
        /// <param name="orgId"></param>
        private async Task<bool> GetHasSelectedAssetsForOrgAsync(long orgId)
        {
            return await this.cacheManager.GetObject<bool>(CacheKey.OrgAssetsSelectionMadeKey(orgId));
        }

        /// <summary>
        /// Save that an asset selection has been made for the org
        /// </summary>
        /// <param name="orgId"></param>
        private async Task SaveHasSelectedAssetsForOrgAsync(long orgId)
        {
            // Only ever stores true. This records that a selection was made for the organisation;
            // nothing here clears it.
            await this.cacheManager.InsertObject(CacheKey.OrgAssetsSelectionMadeKey(orgId), true, CacheExpiry.Never);
        }

        /// <summary>
        /// Get whether a driver selection has been made for the org
        /// </summary>
        /// <param name="orgId"></param>
        private async Task<bool> GetHasSelectedDriversForOrgAsync(long orgId)
        {
            return await this.cacheManager.GetObject<bool>(CacheKey.OrgDriversSelectionMadeKey(orgId));
        }

        /// <summary>
        /// Save that a driver selection has been made for the org
        /// </summary>
        /// <param name="orgId"></param>
        private async Task SaveHasSelectedDriversForOrgAsync(long orgId)
        {
            // Same rule as for assets: only ever stores true for the organisation.
            await this.cacheManager.InsertObject(CacheKey.OrgDriversSelectionMadeKey(orgId), true, CacheExpiry.Never);
        }
        #endregion
    }
}

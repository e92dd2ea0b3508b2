/*
 * Fetches trips, sub-trips, trip events, settings lists, permission checks and subscription data
 * through apiDataService, mapping API models to entities with Map. A driver's or asset's trip data
 * is held in the in-memory cache under four keys built from its id with the prefixes "trips_",
 * "tripEvents_", "tripCost_" and "tripFuel_". GetTripsForFavourite fills and extends these
 * entries, SaveTrip patches the trip list, and DeleteTripsFromCache clears them for the selected
 * organisation's asset and driver selections. The event-aware calls first read the selected
 * organisation and its event selections and send those ids as a filter. The regional settings
 * lists are stored by GetAndStoreSettings and read back by the Data getters, so those getters
 * return cached values only after it has run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Data
{
    /// <summary>
    /// A controller class for getting and saving data related to the TalsaTix API
    /// </summary>
    public partial class DataController : IDataController
    {

        #region Trips

        /// <summary>
        /// Serves one driver's or asset's trips, events, costs and fuel purchases from the cache,
        /// calling the service when the cache is empty or a paging id is given and appending the
        /// fetched page to the cached lists. With beforeTripId set, only the new page is returned;
        /// otherwise the whole accumulated lists are. Without a selected organisation all four
        /// lists stay null, are written to the cache as null, and are returned as null.
        /// </summary>
        public async Task<(List<TripEntity> Trips, List<TripEventEntity> TripEvents, List<CostEntity> Costs, List<FuelPurchaseEntity> FuelPurchases)> GetTripsForFavourite(long favouriteId, bool isAsset, long? beforeTripId = null, long? afterTripId = null, long? lastCostEntryId = null, long? lastFuelEntryId = null, ModelZonedDateTime lastEntryDate = null)
        {
            List<TripEntity> newTrips = null, trips = null;
            List<TripEventEntity> newTripEvents = null, tripEvents = null;
            List<CostEntity> newTripCostEntries = null, tripCostEntries = null;
            List<FuelPurchaseEntity> newTripFuelEntries = null, tripFuelEntries = null;

            // Starts empty, so the service gets an empty event filter when there is no selection.
            IEnumerable<long> selectedEventIds = new List<long>();

            // The same key pattern is rebuilt in SaveTrip and DeleteTripsFromCache, so a change
            // here must be made there too.
            string keyTrips = $"trips_{favouriteId}";
            string keyTripEvents = $"tripEvents_{favouriteId}";
            string keyTripCost = $"tripCost_{favouriteId}";
            string keyTripFuel = $"tripFuel_{favouriteId}";
            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var selectedEvents = await GetEventSelectionsByOrgId(selectedOrg.Id);

                // Select is deferred, so the ids are read from selectedEvents when the service
                // call enumerates them.
                if (selectedEvents != null)
                    selectedEventIds = selectedEvents.Select(x => x.Id);

                // Any of these may be null; only a null trip list forces a service call below.
                trips = await cacheManager.GetObjectInMemory<List<TripEntity>>(keyTrips);
                tripEvents = await cacheManager.GetObjectInMemory<List<TripEventEntity>>(keyTripEvents);
                tripCostEntries = await cacheManager.GetObjectInMemory<List<CostEntity>>(keyTripCost);
                tripFuelEntries = await cacheManager.GetObjectInMemory<List<FuelPurchaseEntity>>(keyTripFuel);

                // The service is called on an empty cache, when paging back with beforeTripId, or
                // when asking for newer trips with afterTripId. A call with only lastCostEntryId,
                // lastFuelEntryId or lastEntryDate set, and data already cached, returns the cached
                // lists without a service call.
                if (trips == null || beforeTripId != null || afterTripId != null)
                {
                    // isAsset picks the asset or driver endpoint; the paging ids and lastEntryDate
                    // are passed through unchanged, including nulls.
                    ModelCombinedTripInfoCollection tripData = isAsset
                        ? await apiDataService.GetCombinedTripInformationCollectionByAssetIdAsync(favouriteId, selectedEventIds, beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate)
                        : await apiDataService.GetCombinedTripInformationCollectionByDriverIdAsync(favouriteId, selectedEventIds, beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate);
                    // The null-conditional ToList leaves a list null when the response has no such
                    // collection.
                    List<ModelTrip> newTripsInApi = tripData.TripCollection?.ToList();
                    List<ModelEventItem> newTripEventsInApi = tripData.EventItemCollection?.ToList();
                    List<ModelCostEntry> newTripCostEntriesInApi = tripData.CostEntryCollection?.ToList();
                    List<ModelFuelPurchaseEntry> newTripFuelEntriesInApi = tripData.FuelPurchaseEntryCollection?.ToList();

                    // Loaded on every service call; only the trip mapping receives these lists,
                    // the other three mappings take none.
                    List<DriverEntity> cachedDriverList = await GetDriversForOrg(false, -1, false);
                    List<AssetEntity> cachedAssetList = await GetAssetsForOrg(false, -1);

                    newTrips = newTripsInApi.Map<List<TripEntity>>(cachedDriverList, cachedAssetList);
                    newTripEvents = newTripEventsInApi.Map<List<TripEventEntity>>();
                    newTripCostEntries = newTripCostEntriesInApi.Map<List<CostEntity>>();
                    newTripFuelEntries = newTripFuelEntriesInApi.Map<List<FuelPurchaseEntity>>();

                    // An empty cache entry becomes an empty list so AddRange works and a list, not
                    // null, is written back.
                    if (trips == null)
                    {
                        trips = new List<TripEntity>();
                    }
                    if (tripEvents == null)
                    {
                        tripEvents = new List<TripEventEntity>();
                    }
                    if (tripCostEntries == null)
                    {
                        tripCostEntries = new List<CostEntity>();
                    }
                    if (tripFuelEntries == null)
                    {
                        tripFuelEntries = new List<FuelPurchaseEntity>();
                    }

                    // Fetched items go after the cached ones: cached trips [A, B] plus fetched [C,
                    // D] leave [A, B, C, D] in the cache.
                    if (newTrips != null)
                    {
                        trips.AddRange(newTrips);
                    }

                    if (newTripEvents != null)
                    {
                        tripEvents.AddRange(newTripEvents);
                    }

                    if (newTripCostEntries != null)
                    {
                        tripCostEntries.AddRange(newTripCostEntries);
                    }

                    if (newTripFuelEntries != null)
                    {
                        tripFuelEntries.AddRange(newTripFuelEntries);
                    }
                }
            }

            // Runs on every call, including pure cache hits, so each entry is invalidated and
            // inserted again with a one-day expiry.
            await cacheManager.Invalidate(keyTrips);
            await cacheManager.InsertObjectInMemory(keyTrips, trips, CacheExpiry.OneDay);

            await cacheManager.Invalidate(keyTripEvents);
            await cacheManager.InsertObjectInMemory(keyTripEvents, tripEvents, CacheExpiry.OneDay);

            await cacheManager.Invalidate(keyTripCost);
            await cacheManager.InsertObjectInMemory(keyTripCost, tripCostEntries, CacheExpiry.OneDay);

            await cacheManager.Invalidate(keyTripFuel);
            await cacheManager.InsertObjectInMemory(keyTripFuel, tripFuelEntries, CacheExpiry.OneDay);

            // Example: 20 cached trips and a beforeTripId page of 10 returns those 10 while the
            // cache now holds 30; the same call with afterTripId returns all 30.
            return beforeTripId != null
                ? (newTrips, newTripEvents, newTripCostEntries, newTripFuelEntries)
                : (trips, tripEvents, tripCostEntries, tripFuelEntries);
        }

        /// <summary>
        /// Not cached; viewMode is passed to the service as is, and null is returned when no
        /// organisation is selected.
        /// </summary>
        public async Task<List<SubTripEntity>> GetSubTrips(long tripId, int viewMode)
        {
            List<SubTripEntity> subTrips = null;
            IEnumerable<long> selectedEventIds = new List<long>();
            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var selectedEvents = await GetEventSelectionsByOrgId(selectedOrg.Id);

                if (selectedEvents != null)
                    selectedEventIds = selectedEvents.Select(x => x.Id);

                List<ModelSubTrip> subTripsFromApi = await apiDataService.GetSubTripCollectionByTripIdAsync(tripId, viewMode, selectedEventIds);
                subTrips = subTripsFromApi.Map<List<SubTripEntity>>();
            }

            return subTrips;
        }

        /// <summary>
        /// Not cached; events come back sorted descending by the string StartTimeUtcIsoDTStr rather
        /// than a parsed date, and the result is null when no organisation is selected.
        /// </summary>
        public async Task<List<TripEventEntity>> GetEventsForTrip(long tripId, int viewMode, bool hasEndDate, bool onlyEventsWithPositions, long? subTripId = null)
        {
            List<TripEventEntity> tripEvents = null;
            IEnumerable<long> selectedEventIds = new List<long>();
            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var selectedEvents = await GetEventSelectionsByOrgId(selectedOrg.Id);

                if (selectedEvents != null)
                    selectedEventIds = selectedEvents.Select(x => x.Id);

                List<ModelEventItem> tripEventsFromApi = await apiDataService.GetEventItemCollectionByTripIdAsync(selectedEventIds, tripId, viewMode, subTripId,hasEndDate);
                tripEvents = tripEventsFromApi.Map<List<TripEventEntity>>();

                // Only an event at exactly 0,0 is dropped: latitude 0 with longitude 12 is kept.
                if (onlyEventsWithPositions)
                    tripEvents = tripEvents.Where(x => x.Latitude != 0 || x.Longitude != 0).ToList();
            }

            var all = tripEvents?.OrderByDescending(x => x.StartTimeUtcIsoDTStr).ToList();

            return all;
        }

        /// <summary>
        /// Clears the four trip keys only for ids in the selected organisation's asset and driver
        /// selections; entries for other ids stay cached until they expire.
        /// </summary>
        public async Task DeleteTripsFromCache()
        {
            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var selectedAssets = await GetAssetSelectionsByOrgId(selectedOrg.Id);
                var selectedDrivers = await GetDriverSelectionsByOrgId(selectedOrg.Id);

                if (selectedAssets != null)
                {
                    foreach (var asset in selectedAssets)
                    {
                        string keyTrips = $"trips_{asset.Id}";
                        string keyTripEvents = $"tripEvents_{asset.Id}";
                        string keyTripCost = $"tripCost_{asset.Id}";
                        string keyTripFuel = $"tripFuel_{asset.Id}";


                        await cacheManager.Invalidate(keyTrips);
                        await cacheManager.Invalidate(keyTripEvents);
                        await cacheManager.Invalidate(keyTripCost);
                        await cacheManager.Invalidate(keyTripFuel);
                    }
                }

                if (selectedDrivers != null)
                {
                    foreach (var driver in selectedDrivers)
                    {
                        string keyTrips = $"trips_{driver.Id}";
                        string keyTripEvents = $"tripEvents_{driver.Id}";
                        string keyTripCost = $"tripCost_{driver.Id}";
                        string keyTripFuel = $"tripFuel_{driver.Id}";

                        await cacheManager.Invalidate(keyTrips);
                        await cacheManager.Invalidate(keyTripEvents);
                        await cacheManager.Invalidate(keyTripCost);
                        await cacheManager.Invalidate(keyTripFuel);
                    }
                }
            }
        }

        /// <summary>
        /// The server update comes first, and the cache is touched only when it reports success, so
        /// a failed save leaves cached data unchanged.
        /// </summary>
        public async Task<bool> SaveTrip(TripEntity trip)
        {
            bool success = false;
            ModelTripUpdate tripInfo = trip.Map<ModelTripUpdate>();
            success = await apiDataService.UpdateTripParametersAsync(tripInfo);

            if (success)
            {
                // IsDriver chooses which id forms the key, matching the favourite id used by
                // GetTripsForFavourite.
                var id = trip.IsDriver ? trip.DriverId : trip.AssetId;
                string keyTrips = $"trips_{id}";
                var trips = await cacheManager.GetObjectInMemory<List<TripEntity>>(keyTrips);

                if (trips != null)
                {
                    // IndexOf of the FirstOrDefault result gives -1 when no cached trip has this
                    // TripId, so an uncached trip changes nothing.
                    var tripIndex = trips.IndexOf(trips.FirstOrDefault(x => x.TripId == trip.TripId));

                    if (tripIndex != -1)
                    {
                        // The passed instance replaces the cached one, so later reads return the
                        // caller's object.
                        trips[tripIndex] = trip;

                        await cacheManager.Invalidate(keyTrips);
                        await cacheManager.InsertObjectInMemory(keyTrips, trips, CacheExpiry.OneDay);
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Only the server is updated; cached trip lists are not changed here.
        /// </summary>
        public async Task<bool> SaveTripClassification(long tripId, ModelTripClassificationType classification)
        {
            bool success = false;
            success = await apiDataService.UpdateTripClassificationAsync(tripId, classification);

            return success;
        }

        #endregion

        #region Classifications

        /// <summary>
        /// No organisation id is passed; the service call takes no arguments and its collection is
        /// returned without mapping.
        /// </summary>
        public async Task<ModelOrgClassificationCollection> GetOrgClassifications()
        {
            ModelOrgClassificationCollection modelCollectionResult = await apiDataService.GetOrgClassificationCollectionByOrgIdAsync();
            return modelCollectionResult;
        }

        /// <summary>
        /// Makes the same service call as GetOrgClassifications and returns its result as is.
        /// </summary>
        private async Task<ModelOrgClassificationCollection> GetOrgClassificationListFromApi()
        {
            ModelOrgClassificationCollection modelCollectionResult = await apiDataService.GetOrgClassificationCollectionByOrgIdAsync();
            return modelCollectionResult;
        }

        #endregion

        #region Groups

        /// <summary>
        /// The selected organisation only gates the call; its id is not passed, and asset id 0 is
        /// sent. Returns null when no organisation is selected.
        /// </summary>
        public async Task<List<ConfigGroupEntity>> GetConfigGroups()
        {
            OrganisationEntity selectedOrg = await GetSelectedOrganisationAsync();
            List<ConfigGroupEntity> resultList = null;

            if (selectedOrg != null)
            {
                List<ModelConfigGroup> modelList = await apiDataService.GetConfigGroupCollectionByAssetIdAsync(0);
                resultList = modelList.Map<List<ConfigGroupEntity>>();

            }

            return resultList;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Each list is written only when the response contains it, so a missing list leaves any
        /// earlier cached value in place. All five use CacheExpiry.Never.
        /// </summary>
        public async Task GetAndStoreSettings()
        {
            var regionalSettings = await apiDataService.GetAllRegionalSettingsSelectionsAsync();

            if (regionalSettings.Countries != null)
            {
                await cacheManager.InsertObject("CountryList", regionalSettings.Countries.Map<List<CountryEntity>>(), CacheExpiry.Never);
            }
            if (regionalSettings.Languages != null)
            {
                var languageList = regionalSettings.Languages.Map<List<LanguageEntity>>();
                // DistinctBy keeps the first language for each code and drops the rest.
                var languageListDistinct = languageList.DistinctBy(x => x.Code).ToList();

                foreach (var item in languageListDistinct)
                {
                    try
                    {
                        // Both en_gb and en_us become "en", so after the first DistinctBy two
                        // entries can share a code again.
                        if (item.Code.ToLowerInvariant() == "en_gb".ToLowerInvariant()
                            || item.Code.ToLowerInvariant() == "en_us".ToLowerInvariant())
                        {
                            item.Code = "en";
                            item.Name = "English";
                        }

                        // GetCultureInfo throws CultureNotFoundException for a code it does not
                        // know; the empty catch then keeps the name the API sent.
                        CultureInfo culture = CultureInfo.GetCultureInfo(item.Code);

                        if (culture != null)
                        {
                            // For example, code "de" gives the name "German" and "en" gives
                            // "English".
                            item.Name = culture.EnglishName;
                        }
                    }
                    catch (CultureNotFoundException)
                    {

                    }
                }

                // The second DistinctBy removes the extra "en" created above, keeping the first
                // one in list order.
                await cacheManager.InsertObject("LanguageList", languageListDistinct.DistinctBy(x => x.Code).ToList(), CacheExpiry.Never);
            }
            if (regionalSettings.MeasurementTypes != null)
            {
                await cacheManager.InsertObject("MeasurementTypeList", regionalSettings.MeasurementTypes.Map<List<MeasurementUnitTypeEntity>>(), CacheExpiry.Never);
            }
            if (regionalSettings.ConsumptionTypes != null)
            {
                await cacheManager.InsertObject("ConsumptionTypeList", regionalSettings.ConsumptionTypes.Map<List<ConsumptionUnitTypeEntity>>(), CacheExpiry.Never);
            }
            if (regionalSettings.Locales != null)
            {
                await cacheManager.InsertObject("DisplayFormatList", regionalSettings.Locales.Map<List<DisplayFormatEntity>>(), CacheExpiry.Never);
            }
        }

        /// <summary>
        /// After saving, the session token is copied into userSettings only when it is not blank;
        /// otherwise the stored auth token stays as it was.
        /// </summary>
        public async Task SaveSettings(ModelSystemUser userProfile)
        {
            await apiDataService.SaveSystemUserAsync(userProfile);

            if (!string.IsNullOrWhiteSpace(apiDataService.SessionParameters.SessionToken))
            {
                userSettings.AuthToken = apiDataService.SessionParameters.SessionToken;
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// These getters read keys written by GetAndStoreSettings, so the key strings must match
        /// exactly.
        /// </summary>
        public async Task<List<CountryEntity>> GetCountryList()
        {
            return await cacheManager.GetObject<List<CountryEntity>>("CountryList");
        }

        public async Task<List<LanguageEntity>> GetLanguageList()
        {
            return await cacheManager.GetObject<List<LanguageEntity>>("LanguageList");
        }

        public async Task<List<MeasurementUnitTypeEntity>> GetMeasurementUnitTypeList()
        {
            return await cacheManager.GetObject<List<MeasurementUnitTypeEntity>>("MeasurementTypeList");
        }

        public async Task<List<ConsumptionUnitTypeEntity>> GetConsumptionUnitTypeList()
        {
            return await cacheManager.GetObject<List<ConsumptionUnitTypeEntity>>("ConsumptionTypeList");
        }

        public async Task<List<DisplayFormatEntity>> GetDisplayFormatList()
        {
            return await cacheManager.GetObject<List<DisplayFormatEntity>>("DisplayFormatList");
        }

        #endregion


        #region Dependancy And Security Checks

        /// <summary>
        /// The permission methods return the service task without awaiting, so exceptions surface
        /// when the caller awaits.
        /// </summary>
        public Task<Dictionary<int, List<long>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds)
        {
            return apiDataService.AuthorizeByGroupIdsAsync(permissionIds, groupIds);
        }

        public Task<Dictionary<int, bool>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId)
        {
            return apiDataService.AuthorizeByPermissionIdsAndGroupAsync(permissionIds, groupId);
        }

        public Task<Dictionary<long, bool>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> groupIds)
        {
            return apiDataService.AuthorizeByPermissionAndGroupIdsAsync(permissionId, groupIds);
        }

        public Task<bool> AuthorizeByPermissionIdAsync(int permissionId, long groupId)
        {
            return apiDataService.AuthorizeByPermissionIdAsync(permissionId, groupId);
        }

        /// <summary>
        /// The only synchronous check; it calls AuthorizeByPermissionIdAndPlatformType with just
        /// the permission id.
        /// </summary>
        public bool AuthorizeByPermissionId(int permissionId)
        {
            return apiDataService.AuthorizeByPermissionIdAndPlatformType(permissionId);
        }

        public Task<bool> HasAuthorizedPermissionTypeAsync(int permissionId)
        {
            return apiDataService.HasAuthorizedPermissionTypeAsync(permissionId);
        }

        public Task<List<long>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId)
        {
            return apiDataService.GetAuthorizedSiteCollectionByPermissionTypeAsync(permissionId);
        }
        #endregion

        #region Subscriptions

        /// <summary>
        /// ConfigureAwait(false) lets the mapping run off the caller's context; the other
        /// subscription calls await without it.
        /// </summary>
        public async Task<ModelSubscriptionSummaryEntity> GetSubscriptionSummaryByOrgIdAsync()
        {

            var result =
                await apiDataService.GetSubscriptionSummaryByOrgIdAsync()
                                     .ConfigureAwait(false);

            return result.Map<ModelSubscriptionSummaryEntity>();
        }

        /// <summary>
        /// Returns the service dictionary unmapped, keyed by long id with a subscription state
        /// each.
        /// </summary>
        public async Task<Dictionary<long, CoreEnums.SubscriptionState>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync()
        {

            var result =
                await apiDataService.GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();

            return result;
        }

        public async Task<List<ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync()
        {
            var result = await apiDataService.GetSubscriptionEntityStatusCollectionByOrgIdAsync();
            return result;
        }

        public async Task<List<ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync()
        {
            var result = await apiDataService.GetSubscriptionDetailCollectionByOrgIdAsync();
            return result;
        }

        public async Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState state)
        {
            bool result = await apiDataService.HasAnySubscriptionByOrgIdAndStateAsync(state);
            return result;
        }

        #endregion

        #region AVL Replay

        /// <summary>
        /// Passes the last trip, position and moving flag straight to the service with no caching,
        /// so each call hits the API.
        /// </summary>
        public async Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetMoving)
        {
            return await apiDataService.GetAvlCollectionByAssetIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetMoving);
        }

        #endregion
    }
}

/*
 * Gives the app its data for subscriptions, vehicle tracks, assets, drivers, events, user places,
 * sites, maintenance, roles and zones. Most methods simply await `apiDataService` and return its
 * result unchanged. The cache methods share in-memory list fields (`assetListCache`,
 * `driverListCache`, `sitesForOrgListCache`, `userPlacesCache`) with `cacheManager`, which stores
 * values under string keys. A refresh first asks `IsCacheExpired` about a key and only then hands
 * that key, a fetch delegate and, for most lists, the matching field to `BackgroundLoadData`. The
 * invalidate methods clear keys and then store the current in-memory list again, with no expiry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using Newtonsoft.Json;
using TalsaTix.Fleet.Core.Interfaces;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Services;
using TalsaTix.Fleet.Models.Input;
using TalsaTix.Fleet.Models.Security.TimeSlice;
using TalsaTix.Fleet.Models.Security.Rights;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

using TalsaTix.Utilities;
using TalsaTix.Fleet.Models.Mapping.PlacesAndRoutes;
using TalsaTix.Fleet.Utilities;

using TalsaTix.Fleet.Models.Reports.Devices;
using TalsaTix.Fleet.Models.Reports.Trips;
using TalsaTix.Fleet.Models.Reports.Maintenance;
using TalsaTix.Fleet.Models.Reports.OTA;
using TalsaTix.Fleet.Models.AddressVehicle;

using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Common.Interfaces;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Trips;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Maintenance;

namespace TalsaTix.Fleet.Data
{
	public partial class DataController : IDataController
	{
        /// <summary>
        /// This method and the next two only await the service. They add no caching or filtering,
        /// so an empty list or `false` comes straight from the service.
        /// </summary>
        public async Task<List<TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription.ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync()
        {
            var result = await apiDataService.GetSubscriptionEntityStatusCollectionByOrgIdAsync();
            return result;
        }

        public async Task<List<TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription.ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync()
        {
            var result = await apiDataService.GetSubscriptionDetailCollectionByOrgIdAsync();
            return result;
        }

        public async Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState state)
        {
            bool result = await apiDataService.HasAnySubscriptionByOrgIdAndStateAsync(state);
            return result;
        }

        public async Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetMoving)
        {
            // Forwards the asset id and the last trip id, position id and moving flag to the
            // service unchanged, so the shape of the returned track is decided entirely there.
            return await apiDataService.GetAvlCollectionByAssetIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetMoving);
        }

        public async Task<List<SiteEntity>> GetSitesFromApi(long orgId)
        {
            // Every call throws, whatever `orgId` is passed.
            throw new Exception("Not supported...");
        }

        public async Task InvalidateAndUpdateSitesCache(long orgId)
        {
            // The site key is built from `orgId`, so each organisation's site list is checked for
            // expiry separately.
            if (await IsCacheExpired(CacheKey.SiteListKey(orgId)))
            {
                await BackgroundLoadData(CacheKey.SiteListKey(orgId), () => GetSitesFromApi(orgId), sitesForOrgListCache);
            }
        }

        #region Asset Cache
        public async Task<List<AssetEntity>> GetAssetsFromApi(int selectAllLimit)
        {
            var resultAssets = await apiDataService.GetAssetsAsync();

            return resultAssets;
        }

        public async Task InvalidateAndUpdateAssetsCache(int selectAllLimit)
        {
            if (await IsCacheExpired("AssetList"))
            {
                // The list that `BackgroundLoadData` returns is the source of the count stored
                // just below. That count is kept under its own key with a five-minute expiry, so
                // the list size can be read without loading the list.
                var assetsCached = await BackgroundLoadData("AssetList", () => GetAssetsFromApi(selectAllLimit), assetListCache);
                await cacheManager.GetOrFetchObject("AssetListCount", async () =>
                {
                    return assetsCached.Count;
                }, CacheExpiry.FiveMinutes, false);
            }
        }

        public async Task InvalidateAssetsCache()
        {
            // Both keys are cleared before they are written again. The new values come from the
            // in-memory `assetListCache`, not from the server.
            await cacheManager.InvalidateTwoObjectsInCache("AssetList", "AssetListCount");

            // The field is copied into a local before the awaits, so both delegates store counts
            // from the same list.
            var all = assetListCache;

            await cacheManager.GetOrFetchObject("AssetList", async () =>
            {
                return all;
            }, CacheExpiry.Never, false);

            await cacheManager.GetOrFetchObject("AssetListCount", async () =>
            {
                return all.Count;
            }, CacheExpiry.Never, false);
        }

        /// <summary>
        /// Despite its name, this returns the full asset list from the API rather than a number. It
        /// passes the class-level `selectAllLimit`.
        /// </summary>
        public async Task<List<AssetEntity>> CountAssetsAsync()
        {
            var resultAssets = await GetAssetsFromApi(selectAllLimit);

            return resultAssets;
        }
        #endregion

        #region Driver Cache
        public async Task<List<DriverEntity>> GetDriversFromApi(int selectAllLimit, bool selectDriver)
        {
            // Drivers are always requested for the organisation currently selected in
            // `GlobalSetting`, converted to `int` for the service call.
            var resultDrivers = await apiDataService.GetDriversAsync((int)GlobalSetting.Instance.EndpointServerLinkInfo.SelectedOrgId);

            return resultDrivers;
        }

        public async Task InvalidateAndUpdateDriverCache(int selectAllLimit, bool selectDriver)
        {
            if (await IsCacheExpired("DriverList"))
            {
                // The refresh always asks for drivers with `selectDriver: true`, whatever the
                // caller passed.
                await BackgroundLoadData("DriverList", () => GetDriversFromApi(selectAllLimit, selectDriver: true), driverListCache);
            }
        }

        public async Task InvalidateDriverCache()
        {
            await cacheManager.Invalidate("DriverList");

            var all = driverListCache;

            await cacheManager.GetOrFetchObject("DriverList", async () =>
            {
                return all;
            }, CacheExpiry.Never, false);

            // Sorting runs after the store call and changes only the in-memory field. `false`
            // sorts before `true`, so unselected drivers come first, each group ordered by name.
            // For example, {Bea selected, Al, Cy} becomes Al, Cy, Bea. A null field stays null
            // because of `?.`.
            driverListCache = all?.OrderBy(x => x.Selected).ThenBy(x => x.Name).ToList();
        }

        public async Task<List<DriverEntity>> CountDriversAsync()
        {
            // Like `CountAssetsAsync`, this returns the whole driver list, fetched here with
            // `selectDriver: false`.
            var resultDrivers = await GetDriversFromApi(selectAllLimit, selectDriver: false);

            return resultDrivers;
        }
        #endregion

        #region Event Cache
        public async Task InvalidateEventsCache(bool selectAllEvents)
        {
            // GetEventsFromApi always returns null, so resultEvents is null and the count delegate
            // below stores zero.
            var resultEvents = await GetEventsFromApi(null, null, selectAllEvents);

            cacheManager.Invalidate("EventList");

            // The event list and its count are written under separate keys, both with no expiry.
            await cacheManager.GetOrFetchObject("EventList", async () =>
            {
                return resultEvents;
            }, CacheExpiry.Never, false);

            await cacheManager.GetOrFetchObject("EventListCount", async () =>
            {
                // The `?? 0` turns a missing list into a stored count of zero instead of a null
                // dereference.
                return resultEvents?.Count ?? 0;
            }, CacheExpiry.Never, false);
        }

        public async Task<List<EventEntity>> GetEventsFromApi(EventsFilterInputRequest eventsFilterInputRequest = default(EventsFilterInputRequest), int[] arrayFilterEvents = null, bool selectAllEvents = false, int? InterventionId = default(int?))
        {
            List<EventEntity> resultEvents = null;

            return resultEvents;
        }
        #endregion

        #region Kpi Cache
        public List<ModelDevicesReport> GetDeviceKpis()
        {

            return null;
        }

        public async Task SetDeviceKpis()
        {

        }

        public async Task<ModelTripsCountListReport> SetTripsCountKpis()
        {
            return null;
        }

        public async Task<ModelTripsSummaryReport> SetTripsSummaryKpis(bool? ignoreTotalDistanceTraveled)
        {
            return null;
        }
        #endregion

        #region REPORTS
        public ModelTripsSummaryReport GetTripsKpis()
        {
            return null;
        }
        #endregion
        #region AddressPoint Cache
        public async Task CreateUserPlaceAsync(UserPlacesEntity userPlaceEntity)
        {
            await apiDataService.CreateUserPlaceAsync(userPlaceEntity);
            // The local user-places field is cleared only after the service call returns. If the
            // call throws, the old list is kept.
            userPlacesCache = null;
        }

        public async Task EditUserPlaceAsync(UserPlacesEntity userPlaceEntity)
        {
            await apiDataService.EditUserPlaceAsync(userPlaceEntity);
            // Clears the same field as creation, for the same reason.
            userPlacesCache = null;
        }

        public async Task<List<TalsaTix.Fleet.Common.AddressPointEntity>> GetSearchAddressPointCollectionAsync(string searchTerm, bool isPOICategorySearch, string[] externalIndexLabels)
        {
            // The search term, the POI-category flag and the external index labels go to the
            // service unchanged. Matching is done by the service, not here.
            var results = await apiDataService.SearchPoisAsync(searchTerm, isPOICategorySearch, externalIndexLabels);

            return results;
        }

        public async Task<List<UserPlacesEntity>> GetUserPlacesCollectionAsync()
        {
            var resultPlaces = await apiDataService.GetUserPlacesAsync();

            return resultPlaces;
        }
        #endregion

        #region Sites (AssetLists)
        public async Task<List<SiteEntity>> GetSitesCollectionAsync(Int32 siteFilterMode = 2)
        {
            // `siteFilterMode` defaults to 2 and is passed through as given.
            var resultAssetLists = await apiDataService.GetAssetListsAsync(siteFilterMode);

            return resultAssetLists;
        }
        #endregion

        #region ---------------MAINTENANCE---------------
        public async Task<List<TalsaTix.Fleet.Common.ModelMaintenance>> GetScheduleMaintenanceByAssetIdAndScheduleId(long assetId, long scheduleId)
        {
            var result = await apiDataService.GetScheduleMaintenanceByAssetIdAndScheduleId(assetId, scheduleId);

            return result;
        }

        public async Task<ModelMaintenanceSchedule> GetMaintenanceScheduleItemsExecutedByAssetIdAndScheduleId(long assetId, long scheduleId)
        {
            var result = await apiDataService.GetMaintenanceScheduleItemsExecutedByAssetIdAndScheduleId(assetId, scheduleId);

            return result;
        }

        public async Task<ModelMaintenanceStatus> GetMaintenanceStatusOfAssetAsync(long assetId)
        {
            ModelMaintenanceStatus result = null;
            // The service returns statuses for all assets, and this method picks one of them on
            // the client side.
            var results = await apiDataService.GetMaintenanceStatusOfAssetAsync();

            if (results != null)
            {
                // Takes the first status whose `AssetId` matches. With statuses for assets 5 and
                // 9, asking for 9 returns that entry, while asking for 7 returns null. Null is
                // also returned when the service gives back null.
                result = results.Where(w => w.AssetId == assetId).FirstOrDefault();
            }

            return result;
        }
        #endregion
        #region User Fleet Tenant Cache
        public async Task<IEnumerable<ModelRole>> GetUserRolesByEmail(CancellationToken cancellationToken)
        {
            Stream stream;
            StreamReader sr;

            // Roles come from a JSON file embedded in this assembly, not from the server. If the
            // resource name is not found, the stream is null and the `StreamReader` constructor
            // throws `ArgumentNullException`.
            stream = typeof(TalsaTix.Fleet.Data.DataController).GetTypeInfo().Assembly.GetManifestResourceStream("TalsaTix.Fleet.Data.json.AppRoles.json");
            sr = new StreamReader(stream);

            // Reading and deserializing the JSON runs as a separate task, so the caller only
            // awaits it. The result is the list exactly as the resource describes it.
            var resultAppRoles = await Task.Factory.StartNew(() => {
                var deserialized = JsonConvert.DeserializeObject<List<ModelRole>>(sr.ReadToEnd());
                return deserialized;
            });

            return resultAppRoles;
        }
        #endregion

        #region Zones

        public async Task InvalidateAndUpdatZonemCache()
        {
            if (await IsCacheExpired("ZoneList"))
            {
                // Unlike the asset, driver and site refreshes, this passes no in-memory field to
                // `BackgroundLoadData`, only the key and the fetch delegate.
                await BackgroundLoadData("ZoneList", () => GetZonePointsFromApi());
            }
        }

        public async Task<List<ZoneEntity>> GetZonePointsFromApi()
        {
            // Zones come straight from the service, with no caching in this method.
            // `InvalidateAndUpdatZonemCache` uses it as the fetch delegate.
            var resultZones = await apiDataService.GetZonesAsync();
            return resultZones;
        }
        #endregion
    }
}

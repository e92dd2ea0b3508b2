/*
 * Keeps the user's local asset and driver selections in a cache and wraps the remote API calls for
 * assets, asset devices, costs, fuel purchases, odometers and unit conversions, mapping API models
 * to and from entities with Map. The selection methods read the whole stored selection list,
 * change it in memory, then invalidate the "SelectedAssets" key and store the changed list under
 * it again. Asset and driver lists are kept both in the assetListCache and driverListCache fields
 * and under cache keys. Passing fetchFromApi drops the cached driver list so it is rebuilt from
 * the API.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Data
{
    public partial class DataController : IDataController
    {
        /// <summary>
        /// This is run when the app starts, before API call
        /// first pass over the assets + existing selections - making sure all available assets are selected
        /// the user can unselect them after management signoff modal is shown
        /// </summary>
        public async Task InitializeAssetSelectionsAsync()
        {
            //instead of taking the default organisation ( from the user data) we are taking the latest selected organisation ( from local storage )
            var selectedOrg = await GetSelectedOrganisationAsync();
            // The org's asset list and every stored selection are read up front; the selections
            // cover all organisations, not just the selected one.
            var all = await GetAssetsForOrg();
            var allSelections = await GetAllAssetSelections();

            // A missing selection list is treated as empty so the checks and the store below
            // always have a list to work with.
            if (allSelections == null)
            {
                allSelections = new List<AssetEntity>();
            }
            // The flag is only ever raised here, never cleared, so an org with no assets leaves
            // any earlier value in place.
            if (all != null && all.Count > 0)
            {
                userSettings.HasSelections = true;
            }
            // True only when the list is non-null and holds at most selectAllAssetsLimit items;
            // with a limit of 50, an org with 30 assets passes and one with 60 does not.
            var hasMoreThanLimit = all != null && all.Count <= selectAllAssetsLimit;
            // Auto-selection happens only for a small enough org that has not been flagged as
            // having selections and has no stored selection yet, so choices the user made earlier
            // are kept.
            if (hasMoreThanLimit && selectedOrg != null && !await GetHasSelectedAssetsForOrgAsync(selectedOrg.Id) &&
                !allSelections.Any(x => x.OrgId == selectedOrg.Id))
            {
                allSelections.RemoveAll(x => x.OrgId == selectedOrg.Id);
                // Every asset returned for the org is added to the selection list, so all of them
                // start out selected.
                allSelections.AddRange(all);
            }

            // Invalidating first means the fetch below cannot return the old entry, so the list
            // built here is what gets stored, with no expiry.
            await cacheManager.Invalidate("SelectedAssets");
            await cacheManager.GetOrFetchObject("SelectedAssets",
                () => Task.FromResult((allSelections)), CacheExpiry.Never);
        }

        /// <summary>
        /// This is run when the app starts
        /// first pass over the assets + existing selections - making sure all available assets are selected
        /// the user can unselect them after management signoff modal is shown
        /// </summary>
        public async Task SaveAssetSelectionsInList(bool fetchFromApi = false)
        {
            // Passing fetchFromApi is forwarded to GetAssetsForOrg so the asset list can be
            // reloaded from the API.
            var all = await GetAssetsForOrg(fetchFromApi);
            if (all != null)
            {
                var allSelections = await GetAllAssetSelections();
                if (allSelections == null)
                {
                    allSelections = new List<AssetEntity>();
                }
                // Updating the selected flag of all on sites
                foreach (var asset in all)
                {
                    // A selection matches only on both Id and OrgId, so the same Id stored under
                    // another organisation does not mark this asset as selected.
                    var selectedAsset = allSelections.FirstOrDefault(x => x.Id == asset.Id && x.OrgId == asset.OrgId);
                    asset.Selected = selectedAsset != null;
                }
            }
            // Just in case anything goes wrong, don't hold the app start up
            Task.Run(() => userSettings.HasSelections = all.Count > 0).ConfigureAwait(false);
            // Ordering by the bool puts false before true, so unselected assets come first, each
            // group sorted by name; a null asset list leaves the field null.
            assetListCache = all?.OrderBy(x => x.Selected).ThenBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Adds or removes one asset in the stored selection list depending on its Selected flag,
        /// flags its org as having selections, re-stores the list and returns the new count.
        /// </summary>
        public async Task<int> SaveAssetSelection(AssetEntity asset)
        {
            var allSelections = await GetAllAssetSelections();
            if (allSelections != null)
            {
                if (asset.Selected)
                {
                    var existingAssets = allSelections.Where(x => x.Id == asset.Id && x.OrgId == asset.OrgId).ToList();
                    // Removes every existing entry with the same Id and OrgId before the asset is
                    // added, so a re-selected asset ends up with exactly one entry.
                    while (existingAssets.Count > 0)
                    {
                        var existingAsset = existingAssets[0];
                        allSelections.Remove(existingAsset);
                        existingAssets.Remove(existingAsset);
                    }
                    allSelections.Add(asset);
                }
                else
                {
                    // Deselecting removes only the first matching entry; nothing happens when the
                    // asset is not in the list.
                    int selectionIndex = allSelections.FindIndex(x => x.Id == asset.Id && x.OrgId == asset.OrgId);
                    if (selectionIndex >= 0)
                        allSelections.RemoveAt(selectionIndex);
                }
            }
            else
            {
                // With no stored list, a new one is started from this asset whatever its Selected
                // flag is.
                allSelections = new List<AssetEntity> { asset };
            }
            // Update the HasAssetSelections ONLY IF it's not set yet ( we do not want to override a true with a false !)
            if (!await GetHasSelectedAssetsForOrgAsync(asset.OrgId))
            {
                await SaveHasSelectedAssetsForOrgAsync(asset.OrgId);
            }
            await cacheManager.Invalidate("SelectedAssets");
            await cacheManager.GetOrFetchObject("SelectedAssets",
                () => Task.FromResult((allSelections)), CacheExpiry.Never);
            // The count covers the whole list across all organisations, not just the asset's org.
            return allSelections.Count;
        }

        /// <summary>
        /// Counts the selected assets that belong to the selected sites of the selected
        /// organisation; it returns zero when the org, the site selections or the asset selections
        /// are missing.
        /// </summary>
        public async Task<int> GetSelectedAssetCount()
        {
            int count = 0;
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                var selectedSites = await GetSiteSelectionsByOrgId(selectedOrg.Id);
                if (selectedSites != null)
                {
                    var selectedAssets = await GetAssetSelectionsBySite(selectedSites, selectedOrg.Id);
                    if (selectedAssets != null)
                    {
                        count = selectedAssets.Count;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// An id of 0 and an id not in the org's list both give a blank placeholder entity, while a
        /// null asset list gives null.
        /// </summary>
        public async Task<AssetEntity> GetAssetById(long id)
        {
            if (id == 0)
                return GetDefaultAssetEntity(id);

            AssetEntity asset = null;
            var assets = await GetAssetsForOrg();
            if (assets != null)
            {
                asset = assets.FirstOrDefault(x => x.Id == id);
                if (asset == null)
                {
                    return GetDefaultAssetEntity(id);
                }
            }
            return asset;
        }

        /// <summary>
        /// Placeholder with the requested id, empty text fields and the default icon and colour, so
        /// callers can show something for an unknown asset.
        /// </summary>
        private AssetEntity GetDefaultAssetEntity(long id) => new AssetEntity
        {
            Name = string.Empty,
            Id = id,
            Icon = AssetIcon.DefaultAssetIcon.Key,
            IconColour = AssetIcon.DefaultAssetIconColour.Key,
            RegistrationNo = string.Empty,
            FleetNumber = string.Empty
        };

        public async Task<List<AssetTypeEntity>> GetAssetTypes()
        {
            var assetTypes = await apiDataService.GetAssetTypeCollectionAsync();
            return assetTypes.Map<List<AssetTypeEntity>>();
        }

        public async Task<List<FuelTypeEntity>> GetFuelTypes()
        {
            var fuelTypes = await apiDataService.GetFuelTypeCollectionAsync();
            var returnFuelTypes = fuelTypes.ToList().Map<List<FuelTypeEntity>>();
            return returnFuelTypes;
        }

        /// <summary>
        /// An id of 0 gives null without calling the API; the API is only called when an
        /// organisation is selected, otherwise a null detail is mapped.
        /// </summary>
        public async Task<AssetEntity> GetAssetDetailById(long assetId)
        {
            if (assetId == 0)
                return null;

            ModelAssetDetail assetDetail = null;
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                assetDetail = await apiDataService.GetAssetDetailByIdAsync(assetId);
            }
            return assetDetail.Map<AssetEntity>();
        }

        public async Task<long> SaveAsset(AssetEntity asset)
        {
            var assetDetail = asset.Map<ModelAssetDetail>();
            // The API returns the saved id as text; long.Parse throws if that text is null or not
            // a whole number.
            var newId = long.Parse(await apiDataService.SaveAssetAsync(assetDetail));

            return newId;
        }

        /// <summary>
        /// Replaces one asset in the cached org list, giving it newId if one is passed, then
        /// re-stores the list and its count under "AssetList" and "AssetListCount".
        /// </summary>
        public async Task UpdateSingleAsset(AssetEntity asset, long? newId = null)
        {
            // Get the list of assets from the local cache
            var assets = await GetAssetsForOrg();

            // Clear assets - We want to wait for it to finish before continuing -> Don't want a race condition here.
            await ClearAssets();

            // Remove the old representation of the asset
            var oldAsset = assets.SingleOrDefault(x => x.Id == asset.Id);
            // The SingleOrDefault above throws if two assets share the Id, so the list must hold
            // one entry per asset; the old entry is matched on the old Id before newId is applied.
            if (oldAsset != null) assets.Remove(oldAsset);

            // If a new id is passed through - then set it to the asset object
            if (newId != null) asset.Id = (long)newId;

            // Add it to the list
            assets.Add(asset);

            // Trash the cached assets
            await ClearAssets();

            // Update the local cached assets list
            assets = await cacheManager.GetOrFetchObject("AssetList",
               () => Task.FromResult(assets),
                CacheExpiry.Never);

            // Update the count
            await cacheManager.GetOrFetchObject("AssetListCount",
                () => Task.FromResult(assets.Count),
                CacheExpiry.Never);
        }

        public Task<MobileDeviceRegistrationStatus> SaveAssetDeviceDetailAsync(AssetDeviceDetailEntity assetDeviceDetailEntity)
        {
            // Both the entity's Odometer and the mapped model's Odometer must be non-null, since
            // the next lines write straight into them.
            var mappedModel = assetDeviceDetailEntity.Map<ModelAssetDeviceDetail>();
            //in case Odometer is not set in MAP extension
            mappedModel.Odometer.Unit = assetDeviceDetailEntity.Odometer.Unit;
            mappedModel.Odometer.Value = assetDeviceDetailEntity.Odometer.Value;
            return apiDataService.SaveAssetDeviceDetailAsync(mappedModel);
        }

        public Task<bool> IsAssetDeviceCommissionedAsync(long assetId) => apiDataService.IsAssetDeviceCommissionedAsync(assetId);

        public async Task<AssetDeviceDetailEntity> GetAssetDeviceDetailByIdAsync(long assetId)
        {
            // ConfigureAwait(false) lets the mapping after the call run without returning to the
            // captured context.
            var result = await apiDataService.GetAssetDeviceDetailByIdAsync(assetId).ConfigureAwait(false);
            return result.Map<AssetDeviceDetailEntity>();
        }

        public Task<bool> UpdateAssetOdometerAsync(ModelOdometerEntity odoEntity)
        {
            var mappedOdometer = odoEntity.Map<ModelOdometer>();
            return apiDataService.UpdateAssetOdometerAsync(mappedOdometer);
        }

        public async Task<ModelAssetDeviceEventThresholdEntity> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId)
        {
            var result = await apiDataService.GetAssetDeviceEventThresholdDefaultsByIdAsync(assetId).ConfigureAwait(false);
            return result.Map<ModelAssetDeviceEventThresholdEntity>();
        }

        public Task<List<long>> GetCommissionedAssetCollectionAsync() => apiDataService.GetCommissionedAssetCollectionAsync();

        public Task<bool> DeleteAssetDeviceAsync(long assetId) => apiDataService.DeleteAssetDeviceAsync(assetId);

        public async Task<List<ModelAssetMobileDeviceTypeEntity>> GetAvailableAssetMobileDeviceTypeCollectionAsync()
        {
            // The available mobile device types come from the API on each call and are not cached.
            var unitTypes = await apiDataService.GetAvailableAssetMobileDeviceTypeCollectionAsync().ConfigureAwait(false);
            return unitTypes.Map<List<ModelAssetMobileDeviceTypeEntity>>();
        }

        /// <summary>
        /// The selected organisation is only checked for presence and is not passed to the API.
        /// </summary>
        public async Task<bool> IsAssetRegNumberUniqueByOrgId(long assetId, string registrationNumber)
        {
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                return await apiDataService.IsAssetRegNumberUniqueByOrgIdAsync(assetId, registrationNumber);
            }
            // With no organisation selected the number is reported as not unique.
            return false;
        }

        public async Task SaveCost(CostEntity entity)
        {
            var model = entity.Map<ModelCostEntry>();
            await apiDataService.SaveCostEntryAsync(model);
        }

        public async Task<CostEntity> GetCostById(long id)
        {
            var model = await apiDataService.GetCostEntryAsync(id);
            var entity = model.Map<CostEntity>();
            return entity;
        }

        /// <summary>
        /// Success is judged only by the API returning a non-empty string; its content is not read.
        /// </summary>
        public async Task<bool> SaveFuelPurchase(ModelFuelPurchaseEntry fuelEntry)
        {
            string result = await apiDataService.SaveFuelPurchaseEntryAsync(fuelEntry);
            if (string.IsNullOrEmpty(result))
            {
                return false;
            }
            return true;
        }

        public async Task<FuelPurchaseEntity> GetFuelById(long id)
        {
            var model = await apiDataService.GetFuelPurchaseEntryByIdAsync(id);
            return model.Map<FuelPurchaseEntity>();
        }

        public async Task<ModelLatitudeLongitude> GetAddressByLocationAsync(double latitude, double longitude)
        {
            return await apiDataService.GetAddressByLocationCoordinatesAsync(latitude, longitude);
        }

        public async Task<string> GetUserConversionUnitAsync(CoreEnums.UnitType unitType,
            CoreEnums.ConsumptionType consumptionType,
            CoreEnums.MeasurementType measurementType)
        {
            return await apiDataService.GetUserConversionUnitAsync(unitType, consumptionType, measurementType);
        }

        /// <summary>
        /// Returns a fixed list with a single selected US dollar entry and makes no API call.
        /// </summary>
        public async Task<List<ModelCurrencyTypeItemEntity>> GetCurrencyList()
        {
            var entity = new List<ModelCurrencyTypeItemEntity>
            {
                new ModelCurrencyTypeItemEntity{ Selected = true, CurrencyCode="USD", CurrencySymbol="$", Id = "1033", Name = "US Dollar (USD)"}
            };
            return entity;
        }

        /// <summary>
        /// Returns null, not an empty list, when no organisation is selected.
        /// </summary>
        public async Task<List<BasicEntity>> GetCostTypeList()
        {
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                var apiList = await apiDataService.GetCostTypeCollectionAsync();
                var returnList = apiList.Map<List<BasicEntity>>();
                return returnList;
            }
            return null;
        }


        /// <summary>
        /// Unlike the overload that takes a ModelFuelPurchaseEntry, this one maps the entity first
        /// and ignores the API's result.
        /// </summary>
        public async Task SaveFuelPurchase(FuelPurchaseEntity entity)
        {
            var model = entity.Map<ModelFuelPurchaseEntry>();
            await apiDataService.SaveFuelPurchaseEntryAsync(model);
        }

        /// <summary>
        /// The conversion is done by the API; the entity is mapped to the API model and the result
        /// mapped back.
        /// </summary>
        public async Task<ModelUnitOfMeasureEntity> ConvertVolume(ModelUnitOfMeasureEntity currentVolume, string toUnit)
        {
            var currentUnitOfMeasure = currentVolume.Map<ModelUnitOfMeasure>();
            var unitOfMeasureResult = await apiDataService.ConvertVolumeAsync(currentUnitOfMeasure, toUnit);
            return unitOfMeasureResult.Map<ModelUnitOfMeasureEntity>();
        }

        /// <summary>
        /// Returns the API's string result unchanged after mapping the image entity.
        /// </summary>
        public Task<string> SaveAssetImageAsync(ModelGenericImageEntity imageEntity)
        {
            var mappedImageModel = imageEntity.Map<ModelGenericImage>();
            return apiDataService.SaveAssetImageAsync(mappedImageModel);

        }

        // Running this should hide the drivers without having to call the API every time. When a driver is assigned, unassigned or
        // added/edited, this list will refresh 
        public async Task<List<DriverEntity>> GetDriversForOrg(bool fetchFromApi = false, int selectAllLimit = -1, bool selectDriver = false)
        {
            // Forcing a reload drops both the cache key and the in-memory field so the block below
            // calls the API again.
            if (fetchFromApi)
            {
                await cacheManager.Invalidate("DriverList");
                driverListCache = null;
            }

            // Getting Drivers
            if (driverListCache == null || (driverListCache != null && driverListCache.Count == 0))
            {
                // Reached when the in-memory list is null or empty; the factory that calls the API
                // only runs when "DriverList" is not already cached, and its result is kept with
                // no expiry.
                List<DriverEntity> driversFromCache = await cacheManager.GetOrFetchObject("DriverList",
                    async () => await GetDriversFromApi(selectAllLimit, selectDriver), CacheExpiry.Never);

                // False sorts before true, so unselected drivers come first, each group ordered by
                // name.
                driverListCache = driversFromCache?.OrderBy(x => x.Selected).ThenBy(x => x.Name).ToList();
            }

            // The flag is set on a task that is not awaited, so the list is returned without
            // waiting for it.
            Task.Run(() => userSettings.HasSelections = driverListCache.Count > 0);
            return driverListCache;
        }

        /// <summary>
        /// Gets drivers for org from the API and flags the selected ones.
        /// </summary>
        private async Task<List<DriverEntity>> GetDriversFromApi(int selectAllLimit, bool selectDriver = false)
        {
            List<DriverEntity> driversForOrg = null;
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                // Drivers are loaded for the selected organisation only; with none selected the
                // method returns null.
                var driversFromApi = await apiDataService.GetDriverCollectionByOrgIdAsync(selectedOrg.Id);
                driversForOrg = driversFromApi.Map<List<DriverEntity>>();
                var allSelections = await GetAllDriverSelections();
                if (allSelections != null)
                {
                    foreach (var selection in allSelections)
                    {
                        // Stored driver selections are matched on Id alone, unlike asset
                        // selections, which also compare OrgId.
                        var driverToSelect = driversForOrg.FirstOrDefault(x => x.Id == selection.Id);
                        if (driverToSelect != null)
                        {
                            driverToSelect.Selected = true;
                        }
                    }
                }
            }
            return driversForOrg;
        }

        /// <summary>
        /// Returns the org's drivers linked to any selected site, or all of them when no sites are
        /// selected, with selected drivers listed first.
        /// </summary>
        public async Task<List<DriverEntity>> GetDriversForOrgAndSelectedSites(bool fetchFromApi = false)
        {
            List<DriverEntity> drivers = new List<DriverEntity>();
            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                var allDriversForOrg = await GetDriversForOrg(fetchFromApi);
                if (allDriversForOrg != null && allDriversForOrg.Count > 0)
                {
                    var selectedSites = await GetSiteSelectionsByOrgId(selectedOrg.Id);
                    if (selectedSites != null && selectedSites.Count > 0)
                    {
                        foreach (var site in selectedSites)
                        {
                            // A driver linked to several selected sites is added only once.
                            drivers.AddRange(allDriversForOrg.Where(x => x.SiteIdCollection.Contains(site.Id) && !drivers.Contains(x)).ToList());
                        }
                    }
                    else
                    {
                        // This is the same list object that GetDriversForOrg keeps in
                        // driverListCache; the ToList below makes a new list, so sorting it does
                        // not change the cached one.
                        drivers = allDriversForOrg;
                    }
                }
            }
            // Sorting on !Selected puts selected drivers first, the opposite of the cached order;
            // drivers A (selected) and B (not) come out as A, B.
            return drivers.OrderBy(d => !d.Selected).ThenBy(d => d.Name).ToList();
        }
    }
}

/*
 * Serves asset data to the fleet app's view models, passing most calls to IDataController inside
 * the inherited CheckForErrorsAsync together with a localized error message from LanguageResolver.
 * Asset lists come from FetchAssetsDataForOrgAsync, which consumes the one-shot ForceFetchAssets
 * flag. They may then be narrowed to the selected sites and to the sites allowed for a permission
 * before being mapped to view models. Shared state lives in properties: NotificationAssets caches
 * commissioned assets until InvalidateCache or ClearNotifications nulls it, and RefreshAssets is
 * raised by SaveAsset and InvalidateAsset. Favourites are built from asset entities by a static
 * converter and then mapped to FavouriteViewModel.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using MvvmCross.Logging;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// Most public methods here are thin wrappers: the lambda makes one data call, and the second
    /// argument picks the error text used by CheckForErrorsAsync. FetchAssetCountForOrg,
    /// LoadFavouriteAsset, InvalidateAsset and the notification and image helpers work outside that
    /// wrapper.
    /// </summary>
    public class AssetManager : BaseManager, IAssetManager
    {
        #region Properties
        private readonly IDataController _dataContext;
        private readonly IDriverManager _driverManager;
        /// <summary>
        /// Holds the tick count taken by SetImageQueryString. It stays null until that method runs,
        /// so GetImageQueryString returns an empty suffix before then.
        /// </summary>
        private string _imageQueryString;

        public IAuthenticationManager AuthManager { get; set; }
        /// <summary>
        /// Cache of commissioned assets filled by FetchNotificationAssets. A null value means the
        /// cache is empty and the next fetch reloads it.
        /// </summary>
        public MvxObservableCollection<AssetViewModel> NotificationAssets { get; set; }
        /// <summary>
        /// One-shot request to pass true to GetAssetsForOrg. FetchAssetsDataForOrgAsync resets it
        /// to false, so only the first fetch after setting it is affected.
        /// </summary>
        public bool ForceFetchAssets { get; set; }
        /// <summary>
        /// Set to true by InvalidateAsset, and so by SaveAsset. Nothing in this class resets it to
        /// false.
        /// </summary>
        public bool RefreshAssets { get; set; }

        #endregion Properties

        #region Method

        /// <summary>
        /// The authentication manager goes to the base class, and the two other dependencies are
        /// kept in readonly fields.
        /// </summary>
        public AssetManager(IDataController dataContext, IAuthenticationManager authManager, IDriverManager driverManager) : base(authManager)
        {
            _dataContext = dataContext;
            _driverManager = driverManager;
        }

        /// <summary>
        /// Dropping the reference, rather than clearing the collection, makes the next
        /// FetchNotificationAssets call reload. Any view still holding the old collection keeps its
        /// items.
        /// </summary>
        public void InvalidateCache()
        {
            NotificationAssets = null;
        }

        public async Task<ModelAssetVinDetails> GetAssetVinDetailsAsync(string vinNumber)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetModelAssetVinDetails(vinNumber);
            }, LanguageResolver.FetchVinDetailsError, false, null);
        }

        /// <summary>
        /// Uses the org-wide list with no site or permission narrowing, and so also consumes
        /// ForceFetchAssets.
        /// </summary>
        public async Task<List<AssetViewModel>> FetchAssetsForOrg()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var assetsEntities = await FetchAssetsDataForOrgAsync();

                return assetsEntities.Map<List<AssetViewModel>>();
            }, LanguageResolver.FetchAssetsError, false, null);
        }

        /// <summary>
        /// Runs outside CheckForErrorsAsync, so exceptions from the data calls reach the caller.
        /// The result is decided in three steps: no selected organisation gives NoOrgSelected; a
        /// non-null count of 0 gives NoAssets and a count of 5 gives HasAssets; a null count falls
        /// back to loading the full list with true and checking whether it is empty.
        /// </summary>
        public async Task<OrganisationAssetCount> FetchAssetCountForOrg()
        {
            var selectedOrg = await _dataContext.GetSelectedOrganisationAsync();

            if (selectedOrg == null)
                return OrganisationAssetCount.NoOrgSelected;

            var assetCount = await _dataContext.FetchAssetCountForOrg().ConfigureAwait(false);

            if (assetCount != null)
                return assetCount == 0 ?
                         OrganisationAssetCount.NoAssets : OrganisationAssetCount.HasAssets;

            var assets = await _dataContext.GetAssetsForOrg(true);
            return assets.Count == 0 ?
                    OrganisationAssetCount.NoAssets : OrganisationAssetCount.HasAssets;
        }

        /// <summary>
        /// Reads and clears ForceFetchAssets in a single pass. For example, with the flag set, the
        /// first call passes true and the next call passes false.
        /// </summary>
        private async Task<List<AssetEntity>> FetchAssetsDataForOrgAsync()
        {
            List<AssetEntity> assetsEntities;
            if (ForceFetchAssets)
            {
                ForceFetchAssets = false;
                assetsEntities = await _dataContext.GetAssetsForOrg(true);
            }
            else
            {
                assetsEntities = await _dataContext.GetAssetsForOrg(false);
            }
            return assetsEntities;
        }

        /// <summary>
        /// Both parameters go unchanged to FetchAssets, and only the mapping to AssetViewModel is
        /// added here.
        /// </summary>
        public async Task<List<AssetViewModel>> FetchAssetsAsViewModels(bool fetchAll = false, int filterPermissionId = 0)
        {
            var assets = await FetchAssets(fetchAll, filterPermissionId);
            return assets.Map<List<AssetViewModel>>();
        }

        /// <summary>
        /// With fetchAll false the result is the list for the organisation and its selected sites.
        /// The org-wide list is still loaded first, which consumes ForceFetchAssets either way. A
        /// filterPermissionId of 0 means no permission filter.
        /// </summary>
        public async Task<List<AssetEntity>> FetchAssets(bool fetchAll = false, int filterPermissionId = 0)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var assetsEntities = await FetchAssetsDataForOrgAsync();
                var selectedAssets = new List<AssetEntity>();

                if (!fetchAll)
                    selectedAssets = await _dataContext.GetAssetsForOrgAndSelectedSites();
                else
                    selectedAssets = assetsEntities;

                // The filter keeps assets whose SiteId is in the authorized set. For example,
                // assets on sites 1, 2 and 3 with allowed sites {2} leave only the site-2 assets.
                // A null or empty authorized set empties the result rather than skipping the
                // filter.
                if (selectedAssets != null && selectedAssets.Count > 0 && filterPermissionId != 0)
                {
                    var allowsSiteIds = await _dataContext.GetAuthorizedSiteCollectionByPermissionTypeAsync(filterPermissionId);
                    if (allowsSiteIds == null || allowsSiteIds.Count == 0)
                        selectedAssets = new List<AssetEntity>();
                    else
                        selectedAssets = selectedAssets.Where(c => allowsSiteIds.Contains(c.SiteId)).ToList();
                }

                return selectedAssets;
            }, LanguageResolver.FetchAssetsError, false, null);
        }

        public async Task<List<AssetTypeEntity>> FetchAssetTypes()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAssetTypes();
            }, LanguageResolver.FetchAssetTypesError, false, null);
        }

        public async Task<List<FuelTypeEntity>> FetchFuelTypes()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetFuelTypes();
            }, LanguageResolver.FetchFuelTypesError, false, null);
        }

        public async Task<List<ModelAssetMobileDeviceTypeEntity>> FetchUnitTypesAsync()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAvailableAssetMobileDeviceTypeCollectionAsync().ConfigureAwait(false);
            }, LanguageResolver.FetchUnitTypesAsyncError);
        }

        public async Task<AssetEntity> GetAssetDetailById(long id)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAssetDetailById(id);
            }, LanguageResolver.GetAssetDetailByIdError);
        }

        /// <summary>
        /// The save runs first so that its returned id can go to InvalidateAsset. That call updates
        /// the cached copy of the asset and raises RefreshAssets.
        /// </summary>
        public async Task<long> SaveAsset(AssetEntity asset)
        {
            return await CheckForErrorsAsync(async () =>
            {
                long newId = await _dataContext.SaveAsset(asset);

                await InvalidateAsset(asset, newId);

                return newId;
            }, LanguageResolver.UpdateAssetError);
        }

        public async Task<bool> IsAssetDeviceCommissionedAsync(long assetId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.IsAssetDeviceCommissionedAsync(assetId).ConfigureAwait(false);
            }, LanguageResolver.IsAssetDeviceCommissionedAsyncError);
        }

        public async Task<AssetDeviceDetailEntity> GetAssetDeviceDetailByIdAsync(long assetId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAssetDeviceDetailByIdAsync(assetId).ConfigureAwait(false);
            }, LanguageResolver.GetAssetDeviceDetailByIdAsyncError);
        }

        public async Task<ModelAssetDeviceEventThresholdEntity> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAssetDeviceEventThresholdDefaultsByIdAsync(assetId).ConfigureAwait(false);
            }, LanguageResolver.GetAssetDeviceEventThresholdDefaultsByIdAsyncError);
        }

        public async Task<MobileDeviceRegistrationStatus> SaveAssetDeviceDetailAsync(AssetDeviceDetailEntity assetDeviceDetails)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.SaveAssetDeviceDetailAsync(assetDeviceDetails).ConfigureAwait(false);
            }, LanguageResolver.SaveAssetDeviceDetailAsyncError);
        }

        public async Task<bool> DeleteAssetDeviceAsync(long assetId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.DeleteAssetDeviceAsync(assetId).ConfigureAwait(false);
            }, LanguageResolver.DeleteAssetDeviceAsyncError);
        }

        public async Task<int> GetSelectedAssetCount()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSelectedAssetCount();
            }, LanguageResolver.GetSelectedAssetCountError);
        }

        public async Task<AssetEntity> LoadAsset(long assetId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAssetById(assetId);
            }, LanguageResolver.LoadAssetError);
        }

        /// <summary>
        /// Synchronous counterpart of LoadAsset. It runs LoadAsset on the thread pool and blocks
        /// the calling thread on Result until the load completes. A null asset gives null, and the
        /// mapping step is wrapped in Utility.Try, which logs at Error level.
        /// </summary>
        public FavouriteViewModel LoadFavouriteAsset(long assetId)
        {
            var task = Task.Run(() => LoadAsset(assetId));

            var asset = task.Result;
            if (asset != null)
            {
                var favourite = AssetToFavourite(asset);
                if (favourite != null)
                    return Utility.Try(() =>
                    {
                        return favourite.Map<FavouriteViewModel>();
                    }, LogLevel.Error, "AssetManager failed to map favourite to view model!");
            }
            return null;
        }

        /// <summary>
        /// A null list from the data layer becomes an empty list. Otherwise each asset goes through
        /// AssetToFavourite, any null entries are dropped, and the survivors are mapped.
        /// </summary>
        public async Task<List<FavouriteViewModel>> LoadFavouriteAssets()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var assets = await _dataContext.GetSelectedAssetsForOrgAndSelectedSites();

                if (assets == null)
                {
                    return new List<FavouriteViewModel>();
                }
                else
                {
                    var results = assets.Select(AssetToFavourite)
                                        .Where(x => x != null)
                                        .ToList();

                    return results.Map<List<FavouriteViewModel>>();
                }
            }, LanguageResolver.LoadFavouriteAssetsError);
        }

        public async Task<SiteEntity> GetSite(long siteId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSiteById(siteId);
            }, LanguageResolver.GetSiteByIdError);
        }

        /// <summary>
        /// Maps the view model to an entity and hands it to the entity overload, which gives a
        /// nested CheckForErrorsAsync call. A null view model does nothing.
        /// </summary>
        public async Task UpdateAsset(AssetViewModel assetViewModel)
        {
            await CheckForErrorsAsync(async () =>
            {
                if (assetViewModel != null)
                {
                    var asset = Utility.Try(() => assetViewModel.Map<AssetEntity>(),
                                                LogLevel.Error, "AssetManager failed to map view model to asset!");

                    await UpdateAsset(asset);
                }
            }, LanguageResolver.UpdateAssetError);
        }

        /// <summary>
        /// Saves the selection state of one asset and then calls HasSelections, discarding its
        /// result. A null asset skips both calls.
        /// </summary>
        public async Task UpdateAsset(AssetEntity asset)
        {
            await CheckForErrorsAsync(async () =>
            {
                if (asset != null)
                {
                    await _dataContext.SaveAssetSelection(asset);

                    await _dataContext.HasSelections();
                }
            }, LanguageResolver.UpdateAssetError);
        }

        /// <summary>
        /// fetchFromApi goes unchanged to SaveAssetSelectionsInList, which does all the work.
        /// </summary>
        public async Task UpdateAssetList(bool fetchFromApi = false)
        {
            await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveAssetSelectionsInList(fetchFromApi);
            }, LanguageResolver.UpdateAssetListError);
        }

        public async Task<bool> IsAssetRegNumberUnique(long assetId, string regNumber)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.IsAssetRegNumberUniqueByOrgId(assetId, regNumber);
            }, LanguageResolver.IsAssetRegNumberUniqueError);
        }

        /// <summary>
        /// The data call returns no value, so true only signals that the lambda finished.
        /// </summary>
        public async Task<bool> SaveCost(CostEntity entity)
        {
            return await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveCost(entity);
                return true;
            }, LanguageResolver.SaveCostError);
        }

        public async Task<bool> SaveFuelPurchase(ModelFuelPurchaseEntry fuelEntry)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.SaveFuelPurchase(fuelEntry);
            }, LanguageResolver.SaveFuelPurchaseError);
        }

        #region Fetch Conversions

        /// <summary>
        /// A null address from the data layer is replaced with an empty ModelLatitudeLongitude, so
        /// a completed lookup does not return null.
        /// </summary>
        public async Task<ModelLatitudeLongitude> GetAddressByLocationAsync(double latitude, double longitude)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAddressByLocationAsync(latitude, longitude) ?? new ModelLatitudeLongitude();
            }, LanguageResolver.GetAddressByLocationAsyncError);
        }

        /// <summary>
        /// A null unit from the data layer becomes an empty string.
        /// </summary>
        public async Task<string> GetUserConversionUnitAsync(UnitType unitType, ConsumptionType consumptionType, MeasurementType measurementType)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetUserConversionUnitAsync(unitType, consumptionType, measurementType) ?? "";
            }, LanguageResolver.GetUserConversionUnitAsyncError);
        }

        public async Task<List<ModelCurrencyTypeItemEntity>> GetCurrencyList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetCurrencyList();
            }, LanguageResolver.GetCurrencyListError);
        }

        /// <summary>
        /// Like GetCostById and GetFuelById, this passes showErrorAndExit as true, unlike the other
        /// calls in this class.
        /// </summary>
        public async Task<List<BasicEntity>> GetCostTypeList()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetCostTypeList();
            }, LanguageResolver.GetCostTypeListError, showErrorAndExit: true);
        }

        public async Task<CostEntity> GetCostById(long id)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetCostById(id);
            }, LanguageResolver.GetCostByIdError, showErrorAndExit: true);
        }

        public async Task<FuelPurchaseEntity> GetFuelById(long id)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetFuelById(id);
            }, LanguageResolver.GetFuelByIdError, showErrorAndExit: true);
        }

        public async Task<ModelUnitOfMeasureEntity> ConvertVolume(ModelUnitOfMeasureEntity currentVolume, string toUnit)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.ConvertVolume(currentVolume, toUnit);
            }, LanguageResolver.ConvertVolumeError);
        }

        #endregion Fetch Conversions

        /// <summary>
        /// The asset id travels as the Id of the image entity, and the image bytes go into Data.
        /// The returned string comes straight from SaveAssetImageAsync.
        /// </summary>
        public async Task<string> SaveAssetImageAsync(byte[] image, long assetId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var imageEntity = new ModelGenericImageEntity
                {
                    Id = assetId,
                    Data = image
                };

                return await _dataContext.SaveAssetImageAsync(imageEntity);

            }, LanguageResolver.SaveAssetImageError);
        }

        /// <summary>
        /// The last trip id, position id and moving flag go unchanged to the data layer along with
        /// the asset id.
        /// </summary>
        public async Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetMoving)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAvlCollectionByAssetIdAsync(assetId, lastTripId, lastPositionId, lastIsAssetMoving);
            }, LanguageResolver.FetchLatestAVLPositionsError);
        }

        #region Public Methods

        /// <summary>
        /// Raises RefreshAssets before updating the single cached asset. newId carries the id
        /// returned by a save and stays null when called directly without one.
        /// </summary>
        public async Task InvalidateAsset(AssetEntity asset, long? newId = null)
        {
            RefreshAssets = true;

            await _dataContext.UpdateSingleAsset(asset, newId);
        }

        /// <summary>
        /// Each call stores the current DateTime ticks, so a later call yields a different suffix
        /// from GetImageQueryString.
        /// </summary>
        public void SetImageQueryString()
        {
            _imageQueryString = DateTime.Now.Ticks.ToString();
        }

        /// <summary>
        /// Builds a suffix that starts with "&amp;", so it is added after existing query
        /// parameters. For example, stored ticks of 12345 give "&amp;q=12345", and before
        /// SetImageQueryString has run the result is an empty string.
        /// </summary>
        public string GetImageQueryString()
        {
            if (!string.IsNullOrEmpty(_imageQueryString))
            {
                return "&q=" + _imageQueryString;
            }

            return string.Empty;
        }

        /// <summary>
        /// Reloads only when the cache is null or ignoreCache is true. It loads every org asset
        /// with no permission filter, keeps those with IsCommissioned set, and replaces the
        /// collection instead of changing it in place.
        /// </summary>
        public async Task FetchNotificationAssets(bool ignoreCache = false)
        {
            if (NotificationAssets == null || ignoreCache)
            {
                var assets = await FetchAssetsAsViewModels(true);
                NotificationAssets = new MvxObservableCollection<AssetViewModel>(assets.Where(x => x.IsCommissioned));
            }
        }

        /// <summary>
        /// Clears the existing collection before dropping it, so views bound to that instance see
        /// it emptied. The cache is then nulled, so the next FetchNotificationAssets call reloads
        /// it.
        /// </summary>
        public void ClearNotifications()
        {
            if (NotificationAssets == null)
                return;

            NotificationAssets.Clear();
            NotificationAssets = null;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Returns null for a null asset, and callers drop or skip such results. The display name
        /// puts the registration in brackets when there is one: "Truck 7" with "AB12" becomes
        /// "Truck 7 (AB12)", and with an empty registration it stays "Truck 7". IsDriver is false
        /// and AssociatedId takes the asset's DefaultDriverId.
        /// </summary>
        private static FavouriteEntity AssetToFavourite(AssetEntity asset)
        {
            if (asset == null)
                return null;

            return new FavouriteEntity()
            {
                Id = asset.Id,
                SiteId = asset.SiteId,
                Name = string.Format("{0}{1}", asset.Name, string.IsNullOrEmpty(asset.RegistrationNo) ? string.Empty : " (" + asset.RegistrationNo + ")"),
                Description = string.Empty,
                IsDriver = false,
                ImageUrl = asset.ImageUrl,
                IconColor = asset.IconColour,
                Icon = asset.Icon,
                FleetNumber = asset.FleetNumber,
                RegistrationNo = asset.RegistrationNo,
                IsTabsBeacon = asset.IsTabsBeacon,
                AssetType = asset.AssetType,
                IsCommissioned = asset.IsCommissioned,
                AssociatedId = asset.DefaultDriverId
            };
        }

        #endregion Private Methods

        #endregion
    }
}

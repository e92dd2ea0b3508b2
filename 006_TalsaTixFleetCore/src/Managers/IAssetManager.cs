/*
 * Contract for asset data access used by view models: fetching assets, types, fuel types, unit
 * types and costs, saving asset, device, cost and fuel details, unit conversion, address lookup
 * and tracking data. Results come back through Tasks as entities or view models, and
 * ForceFetchAssets, RefreshAssets, InvalidateCache and the ignoreCache and fetchFromApi flags give
 * callers ways to ask for fresh data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using MvvmCross.ViewModels;
using Decimal = System.Decimal;

namespace TalsaTix.Fleet.Core.Managers
{
    public interface IAssetManager
    {
        /// <summary>
        /// FetchAssets and FetchAssetsAsViewModels share the same optional parameters, with
        /// fetchAll defaulting to false and filterPermissionId to 0.
        /// </summary>
        Task<List<AssetEntity>> FetchAssets(bool fetchAll = false, int filterPermissionId = 0);
        Task<List<AssetViewModel>> FetchAssetsAsViewModels(bool fetchAll = false, int filterPermissionId = 0);
        Task<List<AssetTypeEntity>> FetchAssetTypes();
        Task<OrganisationAssetCount> FetchAssetCountForOrg();
        Task<List<FuelTypeEntity>> FetchFuelTypes();
        Task<List<ModelAssetMobileDeviceTypeEntity>> FetchUnitTypesAsync();
        Task<int> GetSelectedAssetCount();
        Task<AssetEntity> LoadAsset(long assetId);
        /// <summary>
        /// Unlike LoadFavouriteAssets, this member is synchronous and returns the view model
        /// directly.
        /// </summary>
        FavouriteViewModel LoadFavouriteAsset(long assetId);
        Task<List<FavouriteViewModel>> LoadFavouriteAssets();
        Task<SiteEntity> GetSite(long siteId);
        /// <summary>
        /// UpdateAsset has two overloads, one taking an AssetViewModel and one taking an
        /// AssetEntity further down; the argument's static type decides which one a call binds to.
        /// </summary>
        Task UpdateAsset(AssetViewModel asset);
        Task UpdateAssetList(bool fetchFromApi = false);
        MvxObservableCollection<AssetViewModel> NotificationAssets { get; set; }
        void ClearNotifications();
        Task<AssetEntity> GetAssetDetailById(long id);
        Task<long> SaveAsset(AssetEntity asset);
        Task InvalidateAsset(AssetEntity asset, long? newId = null);
        Task<bool> IsAssetDeviceCommissionedAsync(long assetId);
        Task<AssetDeviceDetailEntity> GetAssetDeviceDetailByIdAsync(long assetId);
        Task<ModelAssetDeviceEventThresholdEntity> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId);
        /// <summary>
        /// Returns a registration status enum instead of a bool, so callers branch on the returned
        /// status.
        /// </summary>
        Task<CoreEnums.MobileDeviceRegistrationStatus> SaveAssetDeviceDetailAsync(AssetDeviceDetailEntity assetDeviceDetails);
        Task<bool> DeleteAssetDeviceAsync(long assetId);
        Task UpdateAsset(AssetEntity asset);
        Task<bool> IsAssetRegNumberUnique(long assetId, string regNumber);
        Task<bool> SaveCost(CostEntity entity);
        Task<bool> SaveFuelPurchase(ModelFuelPurchaseEntry fuelEntry);
        Task<CostEntity> GetCostById(long id);
        Task<FuelPurchaseEntity> GetFuelById(long id);
        Task<ModelUnitOfMeasureEntity> ConvertVolume(ModelUnitOfMeasureEntity currentVolume, string toUnit);
        /// <summary>
        /// GetImageQueryString and SetImageQueryString form a pair; the setter takes no argument,
        /// so the implementation produces the value itself and the getter returns it.
        /// </summary>
        string GetImageQueryString();
        void SetImageQueryString();
        Task<ModelLatitudeLongitude> GetAddressByLocationAsync(double latitude, double longitude);
		Task<List<ModelCurrencyTypeItemEntity>> GetCurrencyList();
		Task<ModelAssetVinDetails> GetAssetVinDetailsAsync(string vinNumber);
		Task<List<BasicEntity>> GetCostTypeList();
        void InvalidateCache();
        Task FetchNotificationAssets(bool ignoreCache = false);
        bool ForceFetchAssets { get; set; }
        /// <summary>
        /// The resulting unit string depends on all three enums together: unit type, consumption
        /// type and measurement type.
        /// </summary>
        Task<string> GetUserConversionUnitAsync(
            CoreEnums.UnitType unitType, 
            CoreEnums.ConsumptionType consumptionType, 
            CoreEnums.MeasurementType measurementType);

        bool RefreshAssets { get;  set; }

		Task<string> SaveAssetImageAsync(byte[] image, long assetId);
        /// <summary>
        /// Callers pass the last trip id, position id and moving flag they hold, so they must keep
        /// those values between calls.
        /// </summary>
        Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetMoving);
    }
}

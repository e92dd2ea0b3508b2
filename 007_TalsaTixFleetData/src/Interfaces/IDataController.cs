/*
 * Declares the data-access contract that callers use for organisations, sites, assets, drivers,
 * events, notifications, trips, costs, user settings, permission checks, subscriptions and
 * dashboard figures, returning either local entity types or web API model types. Nearly every
 * member returns a Task and must be awaited; IsConnected, RecreateDatabase and
 * AuthorizeByPermissionId are the synchronous exceptions. Several reads take a bool such as
 * fetchFromApi, ignoreCache, resetCache or forceRefresh, and wherever such a flag has a declared
 * default it is false. Sites, assets, drivers and events each have their own selection members for
 * reading, saving and counting, and assets, drivers and events also have an Initialize member.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Data.Interfaces
{
    public interface IDataController
    {
        /// <summary>
        /// Takes a TResult type argument beside the key, matching the shape of
        /// ICacheManager.IsExpiredInLocalStore, so a caller names the stored type as well as the
        /// key.
        /// </summary>
        Task<bool> IsExpired<TResult>(string key);

        Task<bool> HasSelections();
        /// <summary>
        /// Synchronous, so it can be called without awaiting, unlike almost every other member.
        /// </summary>
        bool IsConnected();

        Task ClearUserData();
        Task ClearSelections();
        Task ClearAssets();
        Task ClearCache();
        /// <summary>
        /// Returns void rather than a Task like the Clear members above, so a failure surfaces as
        /// an exception straight from the call.
        /// </summary>
        void RecreateDatabase();

        /// <summary>
        /// Paired by name with IsFirstTimeFor_17_15 below, which answers with a bool, while this
        /// member returns only a completion Task.
        /// </summary>
        Task SetupFirstTimeFor_17_15();
        Task<bool> IsFirstTimeFor_17_15();

        Task<UserPictureEntity> GetUserPicture(long userId);

        /// <summary>
        /// resetCache has no default value, so every caller must state it.
        /// </summary>
        Task<List<ModelServerEnvironment>> GetServerEnvironmentCollection(bool resetCache);

        /// <summary>
        /// fetchFromApi defaults to false, so a caller that omits it does not pass true.
        /// </summary>
        Task<List<OrganisationEntity>> GetOrganisationsForUser(bool fetchFromApi = false);
        Task<ModelOrganisationDetail> GetOrganisationDetailByIdAsync(long orgId);
        /// <summary>
        /// removeOldSelection has no default, so every caller must choose it; the result is a bool.
        /// </summary>
        Task<bool> ValidateSelectedOrganisationAsync(bool removeOldSelection);
        Task<OrganisationEntity> GetSelectedOrganisationAsync();
        Task SaveOrgSelection(OrganisationEntity selectedOrg);
        Task<int> GetOrganisationCount();
        /// <summary>
        /// organisationEntity defaults to null, so callers may omit it.
        /// </summary>
        Task<ModelSystemUserOrgSession> GetSystemUserOrgSessionAsync(OrganisationEntity organisationEntity = null);

        Task<List<SiteEntity>> GetSitesForUser();

        /// <summary>
        /// ignoreCache defaults to false.
        /// </summary>
        Task<List<SiteEntity>> GetSitesByOrgId(long orgId, bool ignoreCache = false);

        Task<SiteEntity> GetSiteById(long id);

        Task<List<SiteEntity>> GetSiteSelectionsByOrgId(long orgId);

        Task<List<SiteEntity>> GetAllSiteSelections();

        /// <summary>
        /// Takes a whole list, while SaveSiteSelection further down takes a single SiteEntity.
        /// </summary>
        Task SaveSiteSelections(List<SiteEntity> selectedSites);

        /// <summary>
        /// Gets the dashboard site selections.
        /// This provides all the sites that have been specifically selected for the dashboard
        /// </summary>
        /// <returns>The dashboard site selections.</returns>
        Task<List<long>> GetDashboardSiteSelections();
        /// <summary>
        /// Takes site ids as longs, the same element type that GetDashboardSiteSelections returns,
        /// rather than SiteEntity objects.
        /// </summary>
        Task SaveDashboardSiteSelections(List<long> siteIds);
        Task<SelectedDateType> GetDashboardDateSelection();
        /// <summary>
        /// Stores a SelectedDateType, the same type that GetDashboardDateSelection returns.
        /// </summary>
        Task SaveDashboardDateSelection(SelectedDateType dateSelection);

        #region Dashboard calls to API

        // Driving event related
        Task<ModelDashboardDrivingEventTypeCollection> GetDrivingEventsAsync(EntityType entityType, SelectedDateType selectedDateType, List<long> selectedSiteIdCollection);
        /// <summary>
        /// Repeats the entityType, selectedDateType and site id list of the summary call above and
        /// adds an eventTypeId to choose one event type.
        /// </summary>
        Task<ModelDashboardDrivingEventTypeDetailCollection> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, EntityType entityType, SelectedDateType selectedDateType, List<long> selectedSiteIdCollection);

        // Average trip duration related
        Task<ModelDashboardTripDurationCollection> GetAverageTripDurationCollectionAsync(EntityType entityType, SelectedDateType selectedDateType, List<long> selectedSiteIdCollection);
        /// <summary>
        /// Takes the same three filters as the summary call above plus dayStart and dayEnd as
        /// ModelZonedDateTime bounds.
        /// </summary>
        Task<ModelDashboardTripDurationDetailCollection> GetAverageTripDurationDetailsCollectionAsync(EntityType entityType, SelectedDateType selectedDateType, List<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        // Average trip distance related
        Task<ModelDashboardTripDistanceCollection> GetAverageTripDistanceCollectionAsync(EntityType entityType, SelectedDateType selectedDateType, List<long> selectedSiteIdCollection);
        /// <summary>
        /// Mirrors the trip duration detail call, with the same filters and the same dayStart and
        /// dayEnd bounds.
        /// </summary>
        Task<ModelDashboardTripDistanceDetailCollection> GetAverageTripDistanceDetailsCollectionAsync(EntityType entityType, SelectedDateType selectedDateType, List<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        #endregion


        Task SaveSiteSelection(SiteEntity site);

        Task<int> GetSiteCount(long orgId);

        /// <summary>
        /// Takes the same orgId as GetSiteCount but its name limits the count to selected sites.
        /// </summary>
        Task<int> GetSelectedSiteCount(long orgId);

        Task SelectAllSitesForOrg();

        Task<ModelAssetVinDetails> GetModelAssetVinDetails(string vinNumber);

        /// <summary>
        /// fetchFromApi defaults to false and selectAllLimit to -1.
        /// </summary>
        Task<List<AssetEntity>> GetAssetsForOrg(bool fetchFromApi = false, int selectAllLimit = -1);
        Task<List<LocationDetailEntity>> GetLocationsByOrgAsync();
        /// <summary>
        /// Returns int?, so a caller must handle a null result as well as a count.
        /// </summary>
        Task<int?> FetchAssetCountForOrg();

        Task<List<AssetEntity>> GetAssetsForOrgAndSelectedSites();

        Task<List<AssetEntity>> GetSelectedAssetsForOrgAndSelectedSites();

        Task<List<AssetEntity>> GetAllAssetSelections();

        Task<List<AssetEntity>> GetAssetSelectionsByOrgId(long orgId);

        /// <summary>
        /// Takes the chosen SiteEntity list together with an orgId.
        /// </summary>
        Task<List<AssetEntity>> GetAssetSelectionsBySite(List<SiteEntity> selectedSites, long orgId);

        Task SaveAssetSelectionsInList(bool fetchFromApi = false);

        /// <summary>
        /// Returns an int, unlike SaveDriverSelection and SaveEventSelection, which return a plain
        /// Task.
        /// </summary>
        Task<int> SaveAssetSelection(AssetEntity asset);

        Task<int> GetSelectedAssetCount();

        Task<AssetEntity> GetAssetById(long id);
        Task<List<AssetTypeEntity>> GetAssetTypes();
        Task<List<FuelTypeEntity>> GetFuelTypes();

        Task<AssetEntity> GetAssetDetailById(long assetId);
        /// <summary>
        /// Returns a long id for the saved asset.
        /// </summary>
        Task<long> SaveAsset(AssetEntity asset);
        /// <summary>
        /// Reports a MobileDeviceRegistrationStatus rather than a bool.
        /// </summary>
        Task<MobileDeviceRegistrationStatus> SaveAssetDeviceDetailAsync(AssetDeviceDetailEntity assetDeviceDetailEntity);
        Task<bool> IsAssetDeviceCommissionedAsync(long assetId);
        Task<AssetDeviceDetailEntity> GetAssetDeviceDetailByIdAsync(long assetId);
        /// <summary>
        /// Returns a bool result for the odometer update.
        /// </summary>
        Task<bool> UpdateAssetOdometerAsync(ModelOdometerEntity odoEntity);

        Task<ModelAssetDeviceEventThresholdEntity> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId);
        Task<List<long>> GetCommissionedAssetCollectionAsync();
        Task<bool> DeleteAssetDeviceAsync(long assetId);
        Task<List<ModelAssetMobileDeviceTypeEntity>> GetAvailableAssetMobileDeviceTypeCollectionAsync();
        Task<bool> IsAssetRegNumberUniqueByOrgId(long assetId, string registrationNumber);

        Task SaveCost(CostEntity entity);
        /// <summary>
        /// Overload taking a ModelFuelPurchaseEntry and returning a bool; the overload further down
        /// takes a FuelPurchaseEntity and returns a plain Task, and the compiler picks one by
        /// argument type.
        /// </summary>
        Task<bool> SaveFuelPurchase(ModelFuelPurchaseEntry fuelEntry);
        Task<List<ModelCurrencyTypeItemEntity>> GetCurrencyList();
        Task<List<BasicEntity>> GetCostTypeList();
        Task SaveFuelPurchase(FuelPurchaseEntity entity);
        /// <summary>
        /// Takes latitude and longitude as doubles and returns a ModelLatitudeLongitude.
        /// </summary>
        Task<ModelLatitudeLongitude> GetAddressByLocationAsync(double latitude, double longitude);

        Task<CostEntity> GetCostById(long id);
        Task<FuelPurchaseEntity> GetFuelById(long id);
        /// <summary>
        /// The target unit is given as a string, toUnit.
        /// </summary>
        Task<ModelUnitOfMeasureEntity> ConvertVolume(ModelUnitOfMeasureEntity currentVolume, string toUnit);

        /// <summary>
        /// Returns a string on completion.
        /// </summary>
        Task<string> SaveAssetImageAsync(ModelGenericImageEntity imageEntity);

        Task InitializeAssetSelectionsAsync();

        /// <summary>
        /// All three optional parameters default to false or -1, so a bare call passes neither
        /// fetchFromApi nor selectDriver as true.
        /// </summary>
        Task<List<DriverEntity>> GetDriversForOrg(bool fetchFromApi = false, int selectAllLimit = -1, bool selectDriver = false);

        Task<List<DriverEntity>> GetDriversForOrgAndSelectedSites(bool fetchFromApi = false);

        Task<List<DriverEntity>> GetSelectedDriversForOrgAndSelectedSites();

        Task<List<DriverEntity>> GetAllDriverSelections();

        Task<List<DriverEntity>> GetDriverSelectionsByOrgId(long orgId);

        Task<List<DriverEntity>> GetDriverSelectionsBySite(List<SiteEntity> selectedSites, long orgId);

        Task SaveDriverSelectionsInList(bool fetchFromApi = false);

        /// <summary>
        /// driverOnly defaults to false.
        /// </summary>
        Task SaveDriverSelection(DriverEntity driver, bool driverOnly = false);

        Task<int> GetSelectedDriverCount();

        Task<DriverEntity> GetDriverById(long id);

        Task SelectDriverForCurrentUser();

        Task InitializeDriverSelectionsAsync();

        /// <summary>
        /// Both flags default to false.
        /// </summary>
        Task<List<EventEntity>> GetEventsForOrg(bool selectAllEvents = false, bool ignoreCache = false);

        Task<List<EventEntity>> GetAllEventSelections();

        Task<List<EventEntity>> GetEventSelectionsByOrgId(long orgId);

        Task SaveEventSelections(List<EventEntity> selectedEvents);

        Task SaveEventSelection(EventEntity @event);

        Task<int> GetAllEventsCount();

        Task<int> GetSelectedEventsCount();

        Task InitializeEventSelectionsAsync();

        Task SaveEventSelectionsInList(bool fetchFromApi = false);

        Task<List<ModelNotification>> GetNotificationsFromCache();

        /// <summary>
        /// forceRefresh has no default, while GetNotificationsFromCache above takes no arguments.
        /// </summary>
        Task<List<ModelNotification>> GetNotifications(bool forceRefresh);

        Task<List<NotificationEventEntity>> GetNotificationEventsByNotificationId(List<string> notificationIds);

        /// <summary>
        /// The same member serves both directions, chosen by markAsUnread.
        /// </summary>
        Task UpdateNotifications(List<string> notificationIdsToUpdate, bool markAsUnread);

        /// <summary>
        /// Returns a bool, while DeleteNotificationRules returns only a Task.
        /// </summary>
        Task<bool> DeleteNotifications(List<string> notificationIds);

        Task<List<NotificationRuleEntity>> GetNotificationRules();

        Task<NotificationRuleEntity> GetNotificationRuleByNotificationId(string notificationId);

        /// <summary>
        /// Returns a NotificationRuleEntity rather than the rule it was given.
        /// </summary>
        Task<NotificationRuleEntity> SaveNotificationRule(NotificationRuleEntity rule);

        Task DeleteNotificationRules(List<string> notificationIds);

        Task ClearNotificationsFromCache();

        Task ClearNotificationRulesFromCache();

        /// <summary>
        /// fetchFromCache must always be given; mustFetch defaults to false.
        /// </summary>
        Task<List<ExtendedPositionEntity>> GetLatestFavouritePositions(List<long> assetIds, List<long> driverIds, bool fetchFromCache, bool mustFetch = false);

        /// <summary>
        /// viewMode is an int, and subTripId is nullable with a default of null.
        /// </summary>
        Task<List<PositionEntity>> GetPositionsForTrip(long tripId, int viewMode, long? subTripId = null);

        Task<ModelOrgClassificationCollection> GetOrgClassifications();

        /// <summary>
        /// Returns one tuple of four named lists, Trips, TripEvents, Costs and FuelPurchases, and
        /// all six optional parameters default to null.
        /// </summary>
        Task<(List<TripEntity> Trips, List<TripEventEntity> TripEvents, List<CostEntity> Costs, List<FuelPurchaseEntity> FuelPurchases)> GetTripsForFavourite(
            long favouriteId,
            bool isAsset,
            long? beforeTripId = null,
            long? afterTripId = null,
            long? lastCostEntryId = null,
            long? lastFuelEntryId = null,
            ModelZonedDateTime lastEntryDate = null);

        Task<List<SubTripEntity>> GetSubTrips(long tripId, int viewMode);

        /// <summary>
        /// hasEndDate and onlyEventsWithPositions have no defaults; subTripId defaults to null.
        /// </summary>
        Task<List<TripEventEntity>> GetEventsForTrip(long tripId, int viewMode, bool hasEndDate, bool onlyEventsWithPositions, long? subTripId = null);

        Task DeleteTripsFromCache();

        Task<bool> SaveTrip(TripEntity trip);

        /// <summary>
        /// Returns a bool result for the classification save.
        /// </summary>
        Task<bool> SaveTripClassification(long tripId, ModelTripClassificationType classification);

        Task ClearTripsForFavourite(long favouriteId);

        Task<List<ConfigGroupEntity>> GetConfigGroups();

        /// <summary>
        /// Takes three enum values and returns a string.
        /// </summary>
        Task<string> GetUserConversionUnitAsync(UnitType unitType, ConsumptionType consumptionType, MeasurementType measurementType);

        /// <summary>
        /// Returns only a completion Task with no value.
        /// </summary>
        Task GetAndStoreSettings();

        Task SaveSettings(ModelSystemUser userProfile);

        Task<List<CountryEntity>> GetCountryList();

        Task<List<LanguageEntity>> GetLanguageList();

        Task<List<MeasurementUnitTypeEntity>> GetMeasurementUnitTypeList();

        Task<List<ConsumptionUnitTypeEntity>> GetConsumptionUnitTypeList();

        Task<List<DisplayFormatEntity>> GetDisplayFormatList();

        #region Authorization
        /// <summary>
        /// The int keys share the type of permissionIds, and each value is a List&lt;long&gt;, the
        /// element type of groupIds.
        /// </summary>
        Task<Dictionary<int, List<long>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> groupIds);
        /// <summary>
        /// The int keys share the type of permissionIds, each mapped to a bool, for a single
        /// groupId.
        /// </summary>
        Task<Dictionary<int, bool>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId);
        /// <summary>
        /// The long keys share the type of groupIds, each mapped to a bool, for a single
        /// permissionId.
        /// </summary>
        Task<Dictionary<long, bool>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> groupIds);
        Task<bool> AuthorizeByPermissionIdAsync(int permissionId, long groupId);
        /// <summary>
        /// Synchronous and takes no group id, unlike AuthorizeByPermissionIdAsync above.
        /// </summary>
        bool AuthorizeByPermissionId(int permissionId);
        Task<bool> HasAuthorizedPermissionTypeAsync(int permissionId);
        Task<List<long>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId);
        #endregion

        #region Subscription Summary calls to API

        Task<ModelSubscriptionSummaryEntity> GetSubscriptionSummaryByOrgIdAsync();
        /// <summary>
        /// newId is nullable and defaults to null.
        /// </summary>
        Task UpdateSingleAsset(AssetEntity asset, long? newId = null);

        /// <summary>
        /// Gets a dictionary of SubscriptionEntity's state in the form of { entityId : SubscriptionState {ValidMain, ValidConfigOnly, InvalidWithData, InvalidWithoutData} }.
        /// Any account expired or paused will not appear in the lookup.
        /// </summary>
        Task<Dictionary<long, SubscriptionState>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();

        Task<List<ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync();

        Task<List<ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync();

        /// <summary>
        /// Takes one SubscriptionState and answers with a bool.
        /// </summary>
        Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(SubscriptionState state);
        #endregion

        #region AVL Replay call to API
        /// <summary>
        /// Takes an assetId, a lastTripId, a lastPositionId and a bool lastIsAssetMoving, none of
        /// them optional.
        /// </summary>
        Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetMoving);
        #endregion
    }
}

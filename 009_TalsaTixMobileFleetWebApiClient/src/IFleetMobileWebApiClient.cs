/*
 * Declares the contract of a fleet mobile web API client, extending the shared IMobileWebApiClient
 * with members for sessions and login, users and permission checks, assets and devices,
 * organisations and sites, tracking, notifications, locations, trips, lookup lists, cost and fuel
 * entries, server queries, subscriptions, dashboard figures and reminders. Callers pass ids,
 * models and CoreEnums values in, and read results from ITalsaTixHttpResponseModel wrappers whose
 * payload types come from the shared and client model namespaces imported here. Several members
 * whose names mention an organisation or user, such as GetSystemUserCollectionByOrgIdAsync or
 * GetEventCollectionByOrgIdAsync, take no such id, so the caller does not supply that scope
 * through their parameters. The file holds no state or logic of its own.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Clients;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Drivers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Groups;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Sessions;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Fleet.WebApi.Client
{
    /// <summary>
    /// Every member returns its payload wrapped in ITalsaTixHttpResponseModel, so callers check the
    /// wrapper rather than relying on a bare value. The interface also extends IDisposable, so
    /// whoever creates an implementation owns it and must dispose it.
    /// </summary>
    public interface IFleetMobileWebApiClient : IMobileWebApiClient, IDisposable
    {
        /// <summary>
        /// Takes an organisation id, an environment name and a platform type, and yields a
        /// ModelSystemUserOrgSession, a different payload type from the ModelSystemUserSession that
        /// the login members return.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelSystemUserOrgSession>> ReloadSystemUserOrgSessionAsync(long orgId, string environmentName, CoreEnums.TalsaTixPlatformType platformType);

        /// <summary>
        /// Returns the organisation's drivers as one flat list, while the next member returns them
        /// as ModelSiteDriverCollection entries.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelDriver>>> GetDriverCollectionByOrgIdAsync(long orgId);

        Task<ITalsaTixHttpResponseModel<List<ModelSiteDriverCollection>>> GetSiteDriverCollectionByOrgIdAsync(long orgId);

        Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetDriverImageByIdAsync(long driverId);

        /// <summary>
        /// Image reads and writes share ModelGenericImage, and the save result is a string payload,
        /// as it is for most save and delete members here.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> SaveDriverImageAsync(ModelGenericImage image);

        /// <summary>
        /// Takes a username, a password, a rememberMe flag and an organisation id.
        /// LoginRefreshAsync below returns the same session type from a session token string alone.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginAsync(string username, string password, bool rememberMe, long orgId);

        Task<ITalsaTixHttpResponseModel<ModelSystemUserSession>> LoginRefreshAsync(string sessionToken);

        Task<ITalsaTixHttpResponseModel<string>> SendForgotPasswordEmailAsync(string emailAddress);

        /// <summary>
        /// Takes no arguments, so the caller does not pass the session that is ended.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> LogoutAsync();

        /// <summary>
        /// Returns a bare Task with no wrapper or payload, so the caller learns only whether the
        /// task completed or faulted.
        /// </summary>
        Task ResetSessionTokenAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelSystemUser>>> GetSystemUserCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<ModelSystemUser>> GetSystemUserByIdAsync(long userId);

        Task<ITalsaTixHttpResponseModel<ModelSystemUser>> SaveSystemUserAsync(ModelSystemUser model);

        Task<ITalsaTixHttpResponseModel<ModelSystemUserPicture>> GetSystemUserPictureByIdAsync(long userId);

        Task<ITalsaTixHttpResponseModel<string>> SaveSystemUserPictureAsync(ModelSystemUserPicture model);

        Task<ITalsaTixHttpResponseModel<string>> DeleteSystemUserAsync(long userId);

        Task<ITalsaTixHttpResponseModel<string>> GetSystemUserStatusByIdAsync(long userId);

        /// <summary>
        /// The request carries the user's password together with the current id, the current
        /// username and the new username.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> UpdateSystemUsernameByIdAsync(string userPassword, long currentUserId, string currentUsername, string newUsername);

        Task<ITalsaTixHttpResponseModel<List<ModelSystemUserPermissionType>>> GetSystemUserPermissionTypeCollectionAsync();

        /// <summary>
        /// Batched check that takes lists of int permission ids and long site ids and returns a
        /// dictionary keyed by int, each entry holding a list of long.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<int, List<long>>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> siteIds);

        /// <summary>
        /// Single-permission, single-site form, whose result is a string payload rather than a
        /// bool.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> AuthorizeByPermissionIdAsync(int permissionId, long siteId);

        /// <summary>
        /// One permission against many sites, returning a dictionary keyed by long with a bool for
        /// each key.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<long, bool>>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> siteIds);

        /// <summary>
        /// Many permissions against one group id, returning a dictionary keyed by int with a bool
        /// for each key.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<int, bool>>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId);

        /// <summary>
        /// Unlike its neighbours, this returns the wrapper directly rather than a Task, so the
        /// caller has nothing to await. It takes no site, group or platform argument.
        /// </summary>
        ITalsaTixHttpResponseModel<List<int>> AuthorizeByPermissionIdsAndPlatformTypeAsync(List<int> permissionIds);

        /// <summary>
        /// Also returns the wrapper directly rather than a Task, and its permissionIds parameter is
        /// a single int.
        /// </summary>
        ITalsaTixHttpResponseModel<string> AuthorizeByPermissionIdAndPlatformTypeAsync(int permissionIds);

        Task<ITalsaTixHttpResponseModel<string>> HasAuthorizedPermissionTypeAsync(int permissionId);

        /// <summary>
        /// Returns long ids rather than site models, for one permission id.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<long>>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId);

        Task<ITalsaTixHttpResponseModel<ModelAssetDetail>> GetAssetDetailByIdAsync(long assetId);

        /// <summary>
        /// Three asset list forms share the ModelAsset payload: a sequence of site ids, a single
        /// site id, or an organisation id.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionBySiteIdListAsync(IEnumerable<long> siteIdList);

        Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionBySiteIdAsync(long siteId);

        /// <summary>
        /// includeDecommissioned defaults to false, so callers that omit it use the false value.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelAsset>>> GetAssetCollectionByOrgIdAsync(long orgId, bool includeDecommissioned = false);

        Task<ITalsaTixHttpResponseModel<string>> SaveAssetAsync(ModelAssetDetail model);

        /// <summary>
        /// Deleting an asset needs its site id as well as the asset id.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> DeleteAssetAsync(long siteId, long assetId);

        /// <summary>
        /// Takes the asset id and a registration number but no organisation id, and returns a
        /// string payload rather than a bool.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> IsAssetRegNumberUniqueByOrgIdAsync(long assetId, string regNumber);

        Task<ITalsaTixHttpResponseModel<ModelGenericImage>> GetAssetImageByIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<string>> SaveAssetImageAsync(ModelGenericImage image);

        /// <summary>
        /// Takes a VIN string and returns a ModelAssetVinDetails payload.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelAssetVinDetails>> GetAssetVinDetailsByVinNumberAsync(string vinNumber);

        Task<ITalsaTixHttpResponseModel<string>> UpdateAssetOdometerAsync(ModelOdometer model);

        Task<ITalsaTixHttpResponseModel<ModelAssetDeviceDetail>> GetAssetDeviceDetailByIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<ModelAssetDeviceEventThreshold>> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<List<ModelAssetMobileDeviceType>>> GetAvailableAssetMobileDeviceTypeCollectionAsync();

        /// <summary>
        /// SaveAssetDeviceDetailAsync and AddOrUpdateMobileUnitAsync below both accept a
        /// ModelAssetDeviceDetail and both return a string payload.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> SaveAssetDeviceDetailAsync(ModelAssetDeviceDetail model);

        Task<ITalsaTixHttpResponseModel<string>> AddOrUpdateMobileUnitAsync(ModelAssetDeviceDetail model);

        Task<ITalsaTixHttpResponseModel<string>> IsAssetDeviceCommissionedAsync(long assetId);

        /// <summary>
        /// Takes no arguments and returns bare long ids, not asset models.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedAssetCollectionAsync();

        Task<ITalsaTixHttpResponseModel<string>> DeleteAssetDeviceAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<ModelOrganisationDetail>> GetOrganisationDetailByIdAsync(long orgId);

        Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByUserIdAsync();

        /// <summary>
        /// Takes any sequence of organisation ids, while the member above takes none.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelOrganisation>>> GetOrganisationCollectionByOrgIdListAsync(IEnumerable<long> orgIdList);

        Task<ITalsaTixHttpResponseModel<string>> SaveOrganisationAsync(ModelOrganisationDetail model);

        Task<ITalsaTixHttpResponseModel<ModelOrgClassificationCollection>> GetOrgClassificationCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<ModelMedicalAndRoadsideAssist>> GetMedicalAndRoadsideAssistNumbersAsync();

        Task<ITalsaTixHttpResponseModel<ModelSiteDetail>> GetSiteDetailByIdAsync(long siteId);

        Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionByOrgIdAsync(long orgId);

        /// <summary>
        /// Site lists come either by organisation id or by an explicit sequence of site ids.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelSite>>> GetSiteCollectionBySiteIdListAsync(IEnumerable<long> siteIdList);

        Task<ITalsaTixHttpResponseModel<string>> SaveSiteAsync(ModelSiteDetail model);

        /// <summary>
        /// Returns organisations and sites together in one ModelOrgAndSiteCollection, with no
        /// arguments.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelOrgAndSiteCollection>> GetOrgAndSiteCollectionByUserIdAsync();

        /// <summary>
        /// Besides the asset id, requires a last trip id, a last position id and a last in-trip
        /// flag. None of these is optional, so every call supplies all four.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip);

        /// <summary>
        /// Has the same shape and ModelTrack payload as the asset form, with its first parameter
        /// named assetId as it stands.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelTrack>> GetAvlCollectionByDriverIdAsync(long assetId, long lastTripId, long lastPositionId, bool lastIsAssetInTrip);

        /// <summary>
        /// Registration and deregistration both take a ModelDeviceToken and return a string
        /// payload. These two return Tasks even though their names lack the Async suffix.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> RegisterDeviceToken(ModelDeviceToken deviceToken);

        Task<ITalsaTixHttpResponseModel<string>> DeRegisterDeviceToken(ModelDeviceToken deviceToken);

        /// <summary>
        /// Event types are written fully qualified from Core.WebApi.Shared.Models.Events, since
        /// that namespace is not among the imports.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<Core.WebApi.Shared.Models.Events.ModelEvent>>> GetEventCollectionByOrgIdAsync();

        /// <summary>
        /// subTripId is nullable, while viewMode is a plain int and hasEndDate a plain flag passed
        /// with the trip id and event id sequence.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<Core.WebApi.Shared.Models.Events.ModelEventItem>>> GetEventItemCollectionByTripIdAsync(IEnumerable<long> eventIds, long tripId, int viewMode, long? subTripId, bool hasEndDate);

        Task<ITalsaTixHttpResponseModel<ModelNotificationRule>> SaveNotificationRuleAsync(ModelNotificationRule notification);

        Task<ITalsaTixHttpResponseModel<List<ModelNotificationRule>>> GetNotificationRulesAsync();

        /// <summary>
        /// The markAsListed flag travels with the request.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationsForUserAsync(bool markAsListed);

        /// <summary>
        /// lastDateTime is nullable, so a call may be made without a date.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelNotification>>> GetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime);

        /// <summary>
        /// Has the same inputs as the member above plus an int debug level, and returns a
        /// ModelNotificationDebugResponse instead of a notification list.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelNotificationDebugResponse>> DebugGetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime, int debugLevel);

        Task<ITalsaTixHttpResponseModel<List<ModelNotificationEventItem>>> GetEventsForNotificationAsync(ModelNotificationId notificationIds);

        /// <summary>
        /// Deleting rules and deleting notifications both take a ModelNotificationDelete.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationRulesAsync(ModelNotificationDelete model);

        Task<ITalsaTixHttpResponseModel<string>> DeleteNotificationsAsync(ModelNotificationDelete model);

        Task<ITalsaTixHttpResponseModel<string>> UpdateNotificationsAsync(ModelNotificationUpdate model);

        Task<ITalsaTixHttpResponseModel<ModelNotificationBadgeCount>> GetNotificationBadgeCountAsync();

        /// <summary>
        /// Location types use items with string ids, while the location summary list below uses
        /// items with long ids.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithStringId>>> GetLocationTypeCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> SaveLocationTypeAsync(ModelGenericItemWithStringId locationType);

        Task<ITalsaTixHttpResponseModel<ModelLocationDetail>> GetLocationByIdAsync(long locationId);

        Task<ITalsaTixHttpResponseModel<List<ModelLocationDetail>>> GetLocationCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelGenericItemWithLongId>>> GetLocationSummaryCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> SaveLocationAsync(ModelLocationDetail location);

        Task<ITalsaTixHttpResponseModel<string>> DeleteLocationAsync(long locationId);

        /// <summary>
        /// Both geocoding members return a ModelLatitudeLongitude, one from a latitude and
        /// longitude pair and the other from an address string.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetAddressByLocationCoordinatesAsync(double latitude, double longitude);

        Task<ITalsaTixHttpResponseModel<ModelLatitudeLongitude>> GetLocationCoordinatesByAddressAsync(string address);

        /// <summary>
        /// Takes separate asset and driver id sequences plus a fetchFromCache flag that is passed
        /// on with them.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelPositionExtended>>> GetLatestPositionCollectionByAssetAndDriverIdsAsync(IEnumerable<long> assetIds, IEnumerable<long> driverIds, bool fetchFromCache);

        /// <summary>
        /// As with sub-trips and event items, viewMode is an int and subTripId is nullable.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelPosition>>> GetPositionCollectionByTripIdAsync(long tripId, int viewMode, long? subTripId);

        /// <summary>
        /// beforeTripId and afterTripId are both nullable, so either may be left out. The driver
        /// form and the trip-and-event forms below use the same pair.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        Task<ITalsaTixHttpResponseModel<List<ModelTrip>>> GetTripCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        Task<ITalsaTixHttpResponseModel<List<ModelSubTrip>>> GetSubTripCollectionByTripIdAsync(long tripId, int viewMode, IEnumerable<long> eventIds);

        Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        Task<ITalsaTixHttpResponseModel<ModelTripAndEventItemCollection>> GetTripAndOutOfTripEventCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        /// <summary>
        /// Extends the trip paging inputs with nullable last cost and last fuel entry ids and a
        /// ModelZonedDateTime last entry date. The driver form below takes the same arguments.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate);

        Task<ITalsaTixHttpResponseModel<ModelCombinedTripInfoCollection>> GetCombinedTripInformationCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate);

        /// <summary>
        /// Takes a trip id and a ModelTripClassificationType, while UpdateTripParametersAsync takes
        /// a whole ModelTripUpdate instead.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> UpdateTripClassificationAsync(long tripId, ModelTripClassificationType classification);

        Task<ITalsaTixHttpResponseModel<string>> UpdateTripParametersAsync(ModelTripUpdate model);

        /// <summary>
        /// The lookup lists from here to the regional settings take no arguments except
        /// GetConfigGroupCollectionByAssetIdAsync, which needs an asset id.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelCountry>>> GetCountryCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelAssetType>>> GetAssetTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelFuelType>>> GetFuelTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<ModelAssetIconAndColor>> GetAssetIconAndColorCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelMeasurementUnitType>>> GetMeasurementUnitTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelConsumptionUnitType>>> GetConsumptionUnitTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCountryDisplayFormat>>> GetCountryDisplayFormatCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCountryLanguage>>> GetCountryLanguageCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCountryTimeZone>>> GetCountryTimeZoneCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelConfigGroup>>> GetConfigGroupCollectionByAssetIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<List<ModelLocationColour>>> GetLocationColourCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelLocationShapeType>>> GetLocationShapeTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelBasicSelectionItem>>> GetCostTypeCollectionAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelCurrencyTypeItem>>> GetCurrencyTypeCollectionAsync();

        /// <summary>
        /// Returns the regional selections as one ModelRegionalSettings payload instead of separate
        /// list calls.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelRegionalSettings>> GetAllRegionalSettingsSelectionsAsync();

        /// <summary>
        /// Cost and fuel queries take an asset id and a DateTime range.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelCostEntry>>> GetCostEntriesAsync(long assetId, DateTime fromDate, DateTime toDate);

        Task<ITalsaTixHttpResponseModel<ModelCostEntry>> GetCostEntryAsync(long costEntryId);

        Task<ITalsaTixHttpResponseModel<string>> SaveCostEntryAsync(ModelCostEntry costEntry);

        /// <summary>
        /// recurringCostId defaults to 0 when omitted.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> DeleteCostEntryAsync(long costEntryId, long recurringCostId = 0);

        Task<ITalsaTixHttpResponseModel<List<ModelFuelPurchaseEntry>>> GetFuelPurchaseEntryCollectionByDateRangeAsync(long assetId, DateTime fromDate, DateTime toDate);

        Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetFuelPurchaseEntryByIdAsync(long fuelEntryId);

        /// <summary>
        /// Takes an asset id, despite the ById ending of its name.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelFuelPurchaseEntry>> GetLastFuelPurchaseEntryAssetIdByIdAsync(long assetId);

        Task<ITalsaTixHttpResponseModel<string>> SaveFuelPurchaseEntryAsync(ModelFuelPurchaseEntry fuelEntry);

        Task<ITalsaTixHttpResponseModel<string>> DeleteFuelPurchaseEntryAsync(long fuelEntryId);

        /// <summary>
        /// Takes three CoreEnums values, a unit type, a consumption type and a measurement type,
        /// and returns a string payload.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> GetUserConversionUnitAsync(CoreEnums.UnitType unitType, CoreEnums.ConsumptionType consumptionType, CoreEnums.MeasurementType measurementType);

        /// <summary>
        /// The target unit is passed as the string toLitreOrGallon, not as an enum.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelUnitOfMeasure>> ConvertVolumeAsync(ModelUnitOfMeasure currentVolume, string toLitreOrGallon);

        /// <summary>
        /// The four server queries here each take a secretKey string and no session argument.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> PingServerAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<string>> GetServerVersionAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<ModelServerSettings>> GetServerSettingsAsync(string secretKey);

        Task<ITalsaTixHttpResponseModel<ModelAppSettings>> GetAppSettingsAsync(string secretKey);

        /// <summary>
        /// Takes a ModelInvalidate options object and returns a string payload.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> InvalidateCacheAsync(ModelInvalidate invalidateOptions);

        Task<ITalsaTixHttpResponseModel<ModelSubscriptionSummary>> GetSubscriptionSummaryByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<ModelSubscriptionStatementDetail>> GetSubscriptionStatementDetailByIdAsync(long statementId);

        Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionDetail>>> GetSubscriptionDetailCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionStatement>>> GetSubscriptionStatementCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> HasSubscriptionsForAnyStateByOrgIdAsync();

        /// <summary>
        /// Takes one CoreEnums.SubscriptionState, whereas the member above takes no state at all.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState subscriptionState);

        /// <summary>
        /// Returns a dictionary from long ids to CoreEnums.SubscriptionState.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<long, CoreEnums.SubscriptionState>>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<List<ModelSubscriptionEntityStatus>>> GetSubscriptionEntityStatusCollectionByOrgIdAsync();

        /// <summary>
        /// Filters by a single commission DateTime and returns long ids.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<long>>> GetCommissionedSubscriptionEntityCollectionByDateAsync(DateTime commissionDate);

        /// <summary>
        /// Both IMEI members take a sequence of subscription ids and return dictionaries keyed by
        /// long, each with a list of IMEI models.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImei>>>> GetSubscriptionImeiCollectionByIdListAsync(IEnumerable<long> subscriptionIds);

        Task<ITalsaTixHttpResponseModel<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>>> GetSubscriptionImeiAssetDetailCollectionByIdListAsync(IEnumerable<long> subscriptionIds);

        Task<ITalsaTixHttpResponseModel<ModelSubscriptionPaymentProfile>> GetPaymentProfileByOrgIdAsync();

        Task<ITalsaTixHttpResponseModel<string>> HasValidSubscriptionByOrgIdAsync();

        /// <summary>
        /// Dashboard members share the entity type, date type and selected site id list arguments.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeCollection>> GetDrivingEventCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Adds an event type id ahead of the shared dashboard arguments.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventTypeDetailCollection>> GetDrivingEventDetailsCollectionByIdAsync(long eventTypeId, CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        Task<ITalsaTixHttpResponseModel<ModelDashboardDrivingEventExportCollection>> GetDrivingEventExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceCollection>> GetTripDistanceCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Duration and distance detail members add dayStart and dayEnd as ModelZonedDateTime
        /// values after the shared arguments.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceDetailCollection>> GetTripDistanceDetailsCollectionByIdAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationCollection>> GetTripDurationCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationDetailCollection>> GetTriDurationDetailsCollectionByIdAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection, ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDistanceExportCollection>> GetTripDistanceExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        Task<ITalsaTixHttpResponseModel<ModelDashboardTripDurationExportCollection>> GetTripDurationExportCollectionAsync(CoreEnums.EntityType entityType, CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Takes a CoreEnums.ReminderClassificationCategory but no organisation id.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelReminderClassification>>> GetReminderClassificationCollectionByOrgIdAndCategoryAsync(CoreEnums.ReminderClassificationCategory category);

        /// <summary>
        /// selectedSiteIds defaults to null, so callers may omit the site list entirely.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<List<ModelReminderDetail>>> GetReminderCollectionByOrgIdAsync(List<long> selectedSiteIds = null);

        Task<ITalsaTixHttpResponseModel<ModelReminderDetail>> GetReminderDetailsByIdAsync(long reminderId);

        Task<ITalsaTixHttpResponseModel<string>> SaveReminderAsync(ModelReminderDetail model);

        Task<ITalsaTixHttpResponseModel<string>> SaveReminderClassificationAsync(ModelReminderClassification model);

        /// <summary>
        /// Saves a list of recipients against one reminder id in a single call.
        /// </summary>
        Task<ITalsaTixHttpResponseModel<string>> SaveReminderRecipientCollectionAsync(long reminderId, List<ModelReminderRecipient> modelCollection);

        Task<ITalsaTixHttpResponseModel<string>> DeleteReminderAsync(long reminderId);
    }
}

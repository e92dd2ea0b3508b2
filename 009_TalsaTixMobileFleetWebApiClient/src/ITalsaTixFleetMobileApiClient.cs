using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Locations;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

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

namespace TalsaTix.Mobile.Fleet.WebApi.Client
{
    public interface ITalsaTixFleetMobileApiClient : IDisposable
    {
        #region Session API

        /// <summary>
        /// Gets the current session token.
        /// </summary>
        string SessionToken { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:TalsaTix.Mobile.Fleet.WebApi.Client.ITalsaTixFleetMobileApiClient"/> has valid session.
        /// </summary>
        bool HasValidSession { get; }

        /// <summary>
        /// Gets the session parameters.
        /// </summary>
        ITalsaTixMobileWebApiParameters SessionParameters { get; }

        /// <summary>
        /// Gets the current server environment.
        /// </summary>
        ModelServerEnvironment CurrentServerInstance { get; }

        /// <summary>
        /// Updates the current server instance asynchronous.
        /// </summary>
        /// <returns>The current server instance asynchronous.</returns>
        /// <param name="currentServerInstance"></param>
        /// <param name="orgId"></param>
        Task UpdateCurrentServerInstanceAsync(ModelServerEnvironment currentServerInstance, long orgId = 0);

        /// <summary>
        /// Reloads the org session asynchronous.
        /// </summary>
        /// <returns>The org session asynchronous.</returns>
        /// <param name="orgId"></param>
        /// <param name="environmentName"></param>
        /// <param name="platformType"></param>
        Task<ModelSystemUserOrgSession> ReloadSystemUserOrgSessionAsync(long orgId, string environmentName, CoreEnums.TalsaTixPlatformType platformType);

        #endregion

        #region Driver API

        /// <summary>
        /// Gets the driver collection by organisation unique identifier.
        /// </summary>
        /// <returns>The driver collection by organisation unique identifier.</returns>
        /// <param name="orgId">Org identifier.</param>
        Task<List<ModelDriver>> GetDriverCollectionByOrgIdAsync(long orgId);

        /// <summary>
        /// Gets the site driver collection by organisation unique identifier.
        /// </summary>
        /// <returns>The site driver collection by organisation unique identifier.</returns>
        /// <param name="orgId">Org identifier.</param>
        Task<List<ModelSiteDriverCollection>> GetSiteDriverCollectionByOrgIdAsync(long orgId);

        #endregion

        #region Driver Image API

        /// <summary>
        /// Gets the driver image by unique identifier.
        /// </summary>
        /// <returns>The driver image by unique identifier.</returns>
        /// <param name="driverId">Driver identifier.</param>
        Task<ModelGenericImage> GetDriverImageByIdAsync(long driverId);

        /// <summary>
        /// Saves the driver image.
        /// </summary>
        /// <returns>The driver image.</returns>
        /// <param name="image">Image.</param>
        Task<string> SaveDriverImageAsync(ModelGenericImage image);

        #endregion

        #region Login API

        /// <summary>
        /// Login the specified username, password and rememberMe. Return the Session Token
        /// </summary>
        /// <returns>The Session Token data.</returns>
        /// <param name="username">The user's username.</param>
        /// <param name="password">The user's password.</param>
        /// <param name="rememberMe">If set to <c>true</c> remember me.</param>
        /// <param name="orgId">If set org identifier.</param>
        Task<ModelSystemUserSession> LoginAsync(string username, string password, bool rememberMe, long orgId);

        /// <summary>
        /// Login with the session token
        /// </summary>
        /// <returns>The refresh async.</returns>
        /// <param name="sessionToken">Session token.</param>
        Task<ModelSystemUserSession> LoginRefreshAsync(string sessionToken);

        #endregion

        #region Logout API

        /// <summary>
        /// Logs out the current session.
        /// </summary>
        /// <returns>the task of bool</returns>
        Task<bool> LogoutAsync();

        #endregion

        #region ForgotPassword API

        /// <summary>
        /// Send the forgot password email async.
        /// </summary>
        /// <returns>The forgot password email async.</returns>
        /// <param name="emailAddress">Email address.</param>
        Task<bool> SendForgotPasswordEmailAsync(string emailAddress);

        #endregion

        #region Reset Session API

        /// <summary>
        /// Resets the session token asynchronous.
        /// </summary>
        /// <returns>The session token asynchronous.</returns>
        Task ResetSessionTokenAsync();

        #endregion

        #region SystemUser API

        /// <summary>
        /// Gets the system user collection by organisation unique identifier.
        /// </summary>
        /// <returns>The system user collection by organisation unique identifier.</returns>
        Task<List<ModelSystemUser>> GetSystemUserCollectionByOrgIdAsync();

        /// <summary>
        /// Gets the system user by unique identifier.
        /// </summary>
        /// <returns>The system user by unique identifier.</returns>
        /// <param name="userId">User identifier.</param>
        Task<ModelSystemUser> GetSystemUserByIdAsync(long userId);

        /// <summary>
        /// Saves the system user.
        /// </summary>
        /// <returns>The system user.</returns>
        /// <param name="model">Model.</param>
        Task<ModelSystemUser> SaveSystemUserAsync(ModelSystemUser model);

        /// <summary>
        /// Gets the system user picture by identifier.
        /// </summary>
        /// <returns>The system user picture by identifier.</returns>
        /// <param name="userId">User identifier.</param>
        Task<ModelSystemUserPicture> GetSystemUserPictureByIdAsync(long userId);

        /// <summary>
        /// Saves the system user picture.
        /// </summary>
        /// <returns>The system user picture.</returns>
        /// <param name="model">Model.</param>
        Task<string> SaveSystemUserPictureAsync(ModelSystemUserPicture model);

        /// <summary>
        /// Deletes the system user.
        /// </summary>
        /// <returns>The system user.</returns>
        /// <param name="userId">User identifier.</param>
        Task<bool> DeleteSystemUserAsync(long userId);

        /// <summary>
        /// Gets the system user status by user identifier.
        /// </summary>
        /// <returns>The system user status by user identifier.</returns>
        /// <param name="userId">User unique identifier.</param>
        Task<string> GetSystemUserStatusByIdAsync(long userId);

        /// <summary>
        /// Updates the System username of the user by Id.
        /// </summary>
        /// <returns>Task (bool) - Returns true if updated successfully.</returns>
        /// <param name="userPassword">Logged User Password.</param>
        /// <param name="currentUserId">Current user id.</param>
        /// <param name="currentUsername">Current username.</param>
        /// <param name="newUsername">New username.</param>
        Task<bool> UpdateSystemUsernameByIdAsync(
            string userPassword,
            long currentUserId,
            string currentUsername,
            string newUsername);

        #endregion

        #region SystemUser Permission API

        /// <summary>
        /// Gets the system user permission type collection.
        /// </summary>
        /// <returns>The system user permission type collection.</returns>
        Task<List<ModelSystemUserPermissionType>> GetSystemUserPermissionTypeCollectionAsync();

        /// <summary>
        /// Authorizes the by permission and site ids.
        /// </summary>
        /// <returns>The by permission and site ids.</returns>
        /// <param name="permissionIds">Permission identifiers.</param>
        /// <param name="siteIds">Site identifiers.</param>
        Task<Dictionary<int, List<long>>> AuthorizeByGroupIdsAsync(List<int> permissionIds, List<long> siteIds);

        /// <summary>
        /// Authorizes the by permission identifier.
        /// </summary>
        /// <returns>The by permission identifier.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        /// <param name="siteId">site identifier.</param>
        Task<bool> AuthorizeByPermissionIdAsync(int permissionId, long siteId);

        /// <summary>
        /// Authorizes the by permission and group ids.
        /// </summary>
        /// <returns>The by permission and group ids.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        /// <param name="siteIds">Site identifiers.</param>
        Task<Dictionary<long, bool>> AuthorizeByPermissionAndGroupIdsAsync(int permissionId, List<long> siteIds);

        /// <summary>
        /// Authorizes the by permission ids and group.
        /// </summary>
        /// <returns>The by permission ids and group.</returns>
        /// <param name="permissionIds">Permission identifiers.</param>
        /// <param name="groupId">Group identifier.</param>
        Task<Dictionary<int, bool>> AuthorizeByPermissionIdsAndGroupAsync(List<int> permissionIds, long groupId);

        /// <summary>
        /// Authorizes the by permission identifiers and platform type.
        /// </summary>
        /// <returns>The by permission identifiers and platform type.</returns>
        /// <param name="permissionIds">Permission ids.</param>
        List<int> AuthorizeByPermissionIdsAndPlatformType(List<int> permissionIds);

        /// <summary>
        /// Authorizes the by permission identifier and platform type.
        /// </summary>
        /// <returns>The by permission identifier and platform type.</returns>
        /// <param name="permissionIds">Permission ids.</param>
        bool AuthorizeByPermissionIdAndPlatformType(int permissionIds);

        /// <summary>
        /// Whether an organisation has any group that satisfies a permission type.
        /// </summary>
        /// <returns>The authorized permission type asynchronous.</returns>
        /// <param name="permissionId">Permission unique identifier.</param>
        Task<bool> HasAuthorizedPermissionTypeAsync(int permissionId);

        /// <summary>
        /// Gets the authorized site collection by permission type asynchronous.
        /// </summary>
        /// <returns>The authorized site collection by permission type asynchronous.</returns>
        /// <param name="permissionId">Permission identifier.</param>
        Task<List<long>> GetAuthorizedSiteCollectionByPermissionTypeAsync(int permissionId);

        #endregion

        #region Asset API

        /// <summary>
        /// Gets the asset detail by unique identifier.
        /// </summary>
        /// <returns>The asset detail by unique identifier.</returns>
        /// <param name="assetId">Asset unique identifier.</param>
        Task<ModelAssetDetail> GetAssetDetailByIdAsync(long assetId);

        /// <summary>
        /// Gets the asset collection by site identifier list.
        /// </summary>
        /// <returns>The asset collection by site identifier list.</returns>
        /// <param name="siteIdList">Site identifier list.</param>
        Task<List<ModelAsset>> GetAssetCollectionBySiteIdListAsync(IEnumerable<long> siteIdList);

        /// <summary>
        /// Gets the asset collection by site identifier.
        /// </summary>
        /// <returns>The asset collection by site identifier.</returns>
        /// <param name="siteId">Site identifier.</param>
        Task<List<ModelAsset>> GetAssetCollectionBySiteIdAsync(long siteId);

        /// <summary>
        /// Gets the asset collection by organisation unique identifier.
        /// </summary>
        /// <returns>The asset collection by organisation unique identifier.</returns>
        /// <param name="orgId">Organisation unique identifier.</param>
        /// <param name="includeDecommissioned">Whether to include decommissioned assets.</param>
        Task<List<ModelAsset>> GetAssetCollectionByOrgIdAsync(long orgId, bool includeDecommissioned = false);

        /// <summary>
        /// Saves the asset.
        /// </summary>
        /// <returns>The asset.</returns>
        /// <param name="model">Model.</param>
        Task<string> SaveAssetAsync(ModelAssetDetail model);

        /// <summary>
        /// Deletes the asset by unique identifier.
        /// </summary>
        /// <returns>The asset by unique identifier.</returns>
        /// <param name="siteId">Site identifier.</param>
        /// <param name="assetId">Asset identifier.</param>
        Task<bool> DeleteAssetAsync(long siteId, long assetId);

        /// <summary>
        /// Determines whether an asset registration number is unique by organisation unique identifier.
        /// </summary>
        /// <returns><c>true</c> if this instance is asset reg number unique by organisation unique identifier; otherwise, <c>false</c>.</returns>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="regNumber">Registration number.</param>
        Task<bool> IsAssetRegNumberUniqueByOrgIdAsync(long assetId, string regNumber);

        #endregion

        #region Asset Image API

        /// <summary>
        /// Gets the asset image by unique identifier.
        /// </summary>
        /// <returns>The asset image by unique identifier.</returns>
        /// <param name="assetId">Asset unique identifier.</param>
        Task<ModelGenericImage> GetAssetImageByIdAsync(long assetId);
        
        /// <summary>
        /// Saves the asset image.
        /// </summary>
        /// <returns>The asset image.</returns>
        /// <param name="image">Image.</param>
        Task<string> SaveAssetImageAsync(ModelGenericImage image);

        #endregion

        #region Asset VIN API

        /// <summary>
        /// Gets the asset vin details by vin number.
        /// </summary>
        /// <returns>The asset vin details by vin number.</returns>
        /// <param name="vinNumber">Vin number.</param>
        Task<ModelAssetVinDetails> GetAssetVinDetailsByVinNumberAsync(string vinNumber);

        #endregion

        #region Asset Odometer API

        /// <summary>
        /// Updates the asset odometer.
        /// </summary>
        /// <returns>The asset odometer.</returns>
        /// <param name="model">Model.</param>
        Task<bool> UpdateAssetOdometerAsync(ModelOdometer model);

        #endregion

        #region Asset Device API

        /// <summary>
        /// Gets the asset device detail by identifier.
        /// </summary>
        /// <returns>The asset device detail by identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        Task<ModelAssetDeviceDetail> GetAssetDeviceDetailByIdAsync(long assetId);

        /// <summary>
        /// Gets the asset device event threshold defaults by unique identifier.
        /// </summary>
        /// <returns>The asset device event threshold defaults by unique identifier.</returns>
        /// <param name="assetId">Asset unique identifier.</param>
        Task<ModelAssetDeviceEventThreshold> GetAssetDeviceEventThresholdDefaultsByIdAsync(long assetId);

        /// <summary>
        /// Gets the available asset mobile device type collection.
        /// </summary>
        /// <returns>The available asset mobile device type collection.</returns>
        Task<List<ModelAssetMobileDeviceType>> GetAvailableAssetMobileDeviceTypeCollectionAsync();

        /// <summary>
        /// Saves the asset device detail.
        /// </summary>
        /// <returns>The asset device detail.</returns>
        /// <param name="model">Model.</param>
        Task<CoreEnums.MobileDeviceRegistrationStatus> SaveAssetDeviceDetailAsync(ModelAssetDeviceDetail model);

        /// <summary>
        /// Adds the or update mobile unit.
        /// </summary>
        /// <returns>The task Asset Mobile Device Detail.</returns>
        /// <param name="model">Model.</param>
        Task<CoreEnums.MobileDeviceRegistrationStatus> AddOrUpdateMobileUnitAsync(ModelAssetDeviceDetail model);

        /// <summary>
        /// Determines whether an asset device is commissioned by is asset commissioned.
        /// </summary>
        /// <returns><c>true</c> if this instance is asset commissioned; otherwise, <c>false</c>.</returns>
        /// <param name="assetId">Asset unique identifier.</param>
        Task<bool> IsAssetDeviceCommissionedAsync(long assetId);

        /// <summary>
        /// Gets the commissioned asset collection by organisation unique identifier.
        /// </summary>
        /// <returns>The commissioned asset collection by organisation unique identifier.</returns>
        Task<List<long>> GetCommissionedAssetCollectionAsync();

        /// <summary>
        /// Deletes the asset device by unique identifier.
        /// </summary>
        /// <returns>The asset device by unique identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        Task<bool> DeleteAssetDeviceAsync(long assetId);

        #endregion

        #region Group API

        /// <summary>
        /// Gets the organisation detail by organisation unique identifier.
        /// </summary>
        /// <returns>The organisation detail by organisation unique identifier.</returns>
        /// <param name="orgId">Org identifier.</param>
        Task<ModelOrganisationDetail> GetOrganisationDetailByIdAsync(long orgId);

        /// <summary>
        /// Gets the organisation collection by user unique identifier.
        /// </summary>
        /// <returns>The organisation collection by user unique identifier.</returns>
        Task<List<ModelOrganisation>> GetOrganisationCollectionByUserIdAsync();

        /// <summary>
        /// Gets the organisation collection by org identifier list.
        /// </summary>
        /// <returns>The organisation collection by org identifier list.</returns>
        /// <param name="orgIdList">Org identifier list.</param>
        Task<List<ModelOrganisation>> GetOrganisationCollectionByOrgIdListAsync(IEnumerable<long> orgIdList);

        /// <summary>
        /// Saves the organisation.
        /// </summary>
        /// <returns>The organisation.</returns>
        /// <param name="model">Model.</param>
        Task<string> SaveOrganisationAsync(ModelOrganisationDetail model);

        #endregion

        #region Org Classification API

        /// <summary>
        /// Gets the org classification collection by org identifier.
        /// </summary>
        /// <returns>The org classification collection by org identifier.</returns>
        Task<ModelOrgClassificationCollection> GetOrgClassificationCollectionByOrgIdAsync();

        #endregion

        #region Medical And Roadside API

        /// <summary>
        /// Gets the medical and roadside assist numbers.
        /// </summary>
        /// <returns>The medical and roadside assist numbers.</returns>
        Task<ModelMedicalAndRoadsideAssist> GetMedicalAndRoadsideAssistNumbersAsync();

        #endregion

        #region Site API

        /// <summary>
        /// Gets the site detail by unique identifier.
        /// </summary>
        /// <returns>The site detail by unique identifier.</returns>
        /// <param name="siteId">Site unique identifier.</param>
        Task<ModelSiteDetail> GetSiteDetailByIdAsync(long siteId);

        /// <summary>
        /// Gets the site collection by organisation unique identifier.
        /// </summary>
        /// <returns>The site collection by organisation unique identifier.</returns>
        /// <param name="orgId">Organisation unique identifier.</param>
        Task<List<ModelSite>> GetSiteCollectionByOrgIdAsync(long orgId);

        /// <summary>
        /// Gets the site collection by site identifier list.
        /// </summary>
        /// <returns>The site collection by site identifier list.</returns>
        /// <param name="siteIdList">Site identifier list.</param>
        Task<List<ModelSite>> GetSiteCollectionBySiteIdListAsync(IEnumerable<long> siteIdList);

        /// <summary>
        /// Saves the site detail model.
        /// </summary>
        /// <returns>The site detail.</returns>
        /// <param name="model">Model.</param>
        Task<string> SaveSiteAsync(ModelSiteDetail model);

        /// <summary>
        /// Gets the organisation and site collection by user unique identifier.
        /// </summary>
        /// <returns>The organisation and site collection by user unique identifier.</returns>
        Task<ModelOrgAndSiteCollection> GetOrgAndSiteCollectionByUserIdAsync();

        #endregion

        #region Dashboard API

        /// <summary>
        /// Gets the driving event collection asynchronous.
        /// </summary>
        /// <returns>The driving event collection asynchronous.</returns>
        /// <param name="entityType">Enitty type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardDrivingEventTypeCollection> GetDrivingEventCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Gets the driving event details collection by identifier asynchronous.
        /// </summary>
        /// <returns>The driving event details collection by identifier asynchronous.</returns>
        /// <param name="eventTypeId">Event type identifier.</param>
        /// <param name="entityType">Enitty type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardDrivingEventTypeDetailCollection> GetDrivingEventDetailsCollectionByIdAsync(
            long eventTypeId,
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Gets the driving event export collection asynchronous.
        /// </summary>
        /// <returns>The driving event export collection asynchronous.</returns>
        /// <param name="entityType">Enitty type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardDrivingEventExportCollection> GetDrivingEventExportCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Gets the trip distance collection async.
        /// </summary>
        /// <returns>The trip distance collection async.</returns>
        /// <param name="entityType">Enitty type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardTripDistanceCollection> GetTripDistanceCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Gets the trip distance details collection by identifier asynchronous.
        /// </summary>
        /// <returns>The trip distance details collection by identifier asynchronous.</returns>
        /// <param name="entityType">Entity type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        /// <param name="dayStart">Day start.</param>
        /// <param name="dayEnd">Day end.</param>
        Task<ModelDashboardTripDistanceDetailCollection> GetTripDistanceDetailsCollectionByIdAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection,
            ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        /// <summary>
        /// Gets the trip duration collection async.
        /// </summary>
        /// <returns>The trip duration collection async.</returns>
        /// <param name="entityType">Entity type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardTripDurationCollection> GetTripDurationCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Gets the tri duration details collection by identifier asynchronous.
        /// </summary>
        /// <returns>The tri duration details collection by identifier asynchronous.</returns>
        /// <param name="entityType">Entity type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        /// <param name="dayStart">Day start.</param>
        /// <param name="dayEnd">Day end.</param>
        Task<ModelDashboardTripDurationDetailCollection> GetTriDurationDetailsCollectionByIdAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection,
            ModelZonedDateTime dayStart, ModelZonedDateTime dayEnd);

        /// <summary>
        /// Gets the trip distance export collection async.
        /// </summary>
        /// <returns>The trip distance export collection async.</returns>
        /// <param name="entityType">Enitty type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardTripDistanceExportCollection> GetTripDistanceExportCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        /// <summary>
        /// Gets the trip duration export collection async.
        /// </summary>
        /// <returns>The trip duration export collection async.</returns>
        /// <param name="entityType">Enitty type.</param>
        /// <param name="dateType">Date type.</param>
        /// <param name="selectedSiteIdCollection">Selected site id collection.</param>
        Task<ModelDashboardTripDurationExportCollection> GetTripDurationExportCollectionAsync(
            CoreEnums.EntityType entityType,
            CoreEnums.SelectedDateType dateType, IList<long> selectedSiteIdCollection);

        #endregion

        #region Positions API

        /// <summary>
        /// Gets the avl collection by asset unique identifier.
        /// </summary>
        /// <returns>The avl collection by asset unique identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="lastTripId">Last trip identifier.</param>
        /// <param name="lastPositionId">Last position identifier.</param>
        /// <param name="lastIsAssetInTrip">Last is asset in trip.</param>
        Task<ModelTrack> GetAvlCollectionByAssetIdAsync(long assetId, long lastTripId,
           long lastPositionId, bool lastIsAssetInTrip);

        /// <summary>
        /// Gets the avl collection by driver unique identifier.
        /// </summary>
        /// <returns>The avl collection by driver unique identifier.</returns>
        /// <param name="assetId">Driver identifier.</param>
        /// <param name="lastTripId">Last trip identifier.</param>
        /// <param name="lastPositionId">Last position identifier.</param>
        /// <param name="lastIsAssetInTrip">Last is asset in trip.</param>
        Task<ModelTrack> GetAvlCollectionByDriverIdAsync(long assetId, long lastTripId,
            long lastPositionId, bool lastIsAssetInTrip);

        #endregion

        #region Device Token API

        /// <summary>
        /// Registers the device token.
        /// </summary>
        /// <returns>The device token.</returns>
        /// <param name="deviceToken">Device token.</param>
        Task<bool> RegisterDeviceToken(ModelDeviceToken deviceToken);

        /// <summary>
        /// Deregisters the device token.
        /// </summary>
        /// <returns>The device token.</returns>
        /// <param name="deviceToken">Device token.</param>
        Task<bool> DeRegisterDeviceToken(ModelDeviceToken deviceToken);

        #endregion

        #region Event API

        /// <summary>
        /// Gets the event collection by organisation unique identifier.
        /// </summary>
        /// <returns>The event collection by organisation unique identifier.</returns>
        Task<List<ModelEvent>> GetEventCollectionByOrgIdAsync();

        /// <summary>
        /// Gets the event item collection by trip unique identifier.
        /// </summary>
        /// <returns>The event detail collection by trip unique identifier.</returns>
        /// <param name="eventIds"></param>
        /// <param name="tripId">Trip identifier.</param>
        /// <param name="viewMode">main or sub trip.</param>
        /// <param name="subTripId"></param>
        /// <param name="hasEndDate"></param>
        Task<List<ModelEventItem>> GetEventItemCollectionByTripIdAsync(IEnumerable<long> eventIds, long tripId, int viewMode, long? subTripId, bool hasEndDate);

        #endregion

        #region Notification Rules API

        /// <summary>
        /// Saves the notification rule.
        /// </summary>
        /// <returns>The notification rule.</returns>
        /// <param name="notification">Notification.</param>
        Task<ModelNotificationRule> SaveNotificationRuleAsync(ModelNotificationRule notification);

        /// <summary>
        /// Gets the notification rules.
        /// </summary>
        /// <returns>The notification rules.</returns>
        Task<List<ModelNotificationRule>> GetNotificationRulesAsync();

        /// <summary>
        /// Gets the notifications for user.
        /// </summary>
        /// <returns>The notifications for user.</returns>
        /// <param name="markAsListed">If set to <c>true</c> mark as listed.</param>
        Task<List<ModelNotification>> GetNotificationsForUserAsync(bool markAsListed);

        /// <summary>
        /// Gets the notification collection by user unique identifier.
        /// </summary>
        /// <returns>The notification collection by user unique identifier.</returns>
        /// <param name="lastDateTime">Last date time</param>
        Task<List<ModelNotification>> GetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime);

        /// <summary>
        /// Gets the notification collection on demand by user unique identifier with debug needs.
        /// </summary>
        /// <returns>The notification collection by user unique identifier.</returns>
        /// <param name="lastDateTime">Last date time</param>
        /// <param name="debugLevel">Debug level.</param>
        Task<ModelNotificationDebugResponse> DebugGetNotificationCollectionOnDemandByUserIdAsync(DateTime? lastDateTime, int debugLevel);

        /// <summary>
        /// Gets the events for notification.
        /// </summary>
        /// <returns>The events for notification.</returns>
        /// <param name="notificationIds">Notification identifiers.</param>
        Task<List<ModelNotificationEventItem>> GetEventsForNotificationAsync(ModelNotificationId notificationIds);

        /// <summary>
        /// Deletes the notification rules.
        /// </summary>
        /// <returns>The notification rules.</returns>
        /// <param name="model">Model.</param>
        Task<bool> DeleteNotificationRulesAsync(ModelNotificationDelete model);

        /// <summary>
        /// Deletes the notifications.
        /// </summary>
        /// <returns>The notifications.</returns>
        /// <param name="model">Model.</param>
        Task<bool> DeleteNotificationsAsync(ModelNotificationDelete model);

        /// <summary>
        /// Updates the notifications.
        /// </summary>
        /// <returns>The notifications.</returns>
        /// <param name="model">Model.</param>
        Task<bool> UpdateNotificationsAsync(ModelNotificationUpdate model);

        /// <summary>
        /// Gets the notification badge count.
        /// </summary>
        /// <returns>The notification badge count.</returns>
        Task<ModelNotificationBadgeCount> GetNotificationBadgeCountAsync();

        #endregion

        #region Location Type API

        /// <summary>
        /// Gets the location type collection by organisation unique identifier.
        /// </summary>
        /// <returns>The location type collection by organisation unique identifier.</returns>
        Task<List<ModelGenericItemWithStringId>> GetLocationTypeCollectionByOrgIdAsync();

        /// <summary>
        /// Saves the location type.
        /// </summary>
        /// <returns>The location type.</returns>
        /// <param name="locationType">Location type.</param>
        Task<string> SaveLocationTypeAsync(ModelGenericItemWithStringId locationType);

        #endregion

        #region Location API

        /// <summary>
        /// Gets the location by unique identifier.
        /// </summary>
        /// <returns>The location by unique identifier.</returns>
        /// <param name="locationId">Location unique identifier.</param>
        Task<ModelLocationDetail> GetLocationByIdAsync(long locationId);

        /// <summary>
        /// Gets the location collection by organisation unique identifier.
        /// </summary>
        /// <returns>The location collection by organisation unique identifier.</returns>
        Task<List<ModelLocationDetail>> GetLocationCollectionByOrgIdAsync();

        /// <summary>
        /// Gets the location summary collection by organisation unique identifier.
        /// </summary>
        /// <returns>The location summary collection by organisation unique identifier.</returns>
        Task<List<ModelGenericItemWithLongId>> GetLocationSummaryCollectionByOrgIdAsync();

        /// <summary>
        /// Saves the location.
        /// </summary>
        /// <returns>The location.</returns>
        /// <param name="location">Location.</param>
        Task<string> SaveLocationAsync(ModelLocationDetail location);

        /// <summary>
        /// Deletes the location by unique identifier.
        /// </summary>
        /// <returns>The location by unique identifier.</returns>
        /// <param name="locationId">Location identifier.</param>
        Task<bool> DeleteLocationAsync(long locationId);

        #endregion

        #region Geocoding API

        /// <summary>
        /// Gets the address by location coordinates asynchronous.
        /// </summary>
        /// <returns>The address by location coordinates asynchronous.</returns>
        /// <param name="latitute">Latitute.</param>
        /// <param name="longitude">Longitude.</param>
        Task<ModelLatitudeLongitude> GetAddressByLocationCoordinatesAsync(double latitute, double longitude);

        /// <summary>
        /// Gets the location coordinates by address asynchronous.
        /// </summary>
        /// <returns>The location coordinates by address asynchronous.</returns>
        /// <param name="address">Address.</param>
        Task<ModelLatitudeLongitude> GetLocationCoordinatesByAddressAsync(string address);

        #endregion

        #region Position API

        /// <summary>
        /// Gets the latest position collection by asset and driver identifiers asynchronous.
        /// </summary>
        /// <returns>The latest position collection by asset and driver identifiers asynchronous.</returns>
        /// <param name="assetIds">Asset identifier list.</param>
        /// <param name="driverIds">Driver identifier list.</param>
        /// <param name="fetchFromCache">Whether to Use Cache</param>
        Task<List<ModelPositionExtended>> GetLatestPositionCollectionByAssetAndDriverIdsAsync(
            IEnumerable<long> assetIds, IEnumerable<long> driverIds, bool fetchFromCache);

        /// <summary>
        /// Gets the position collection by trip unique identifier.
        /// </summary>
        /// <returns>The position collection by trip unique identifier.</returns>
        /// <param name="tripId">Trip identifier.</param>
        /// <param name="viewMode">main or sub trip.</param>
        /// <param name="subTripId"></param>
        Task<List<ModelPosition>> GetPositionCollectionByTripIdAsync(long tripId, int viewMode, long? subTripId);

        #endregion

        #region Trip API

        /// <summary>
        /// Gets the trip collection by asset unique identifier.
        /// </summary>
        /// <returns>The trip collection by asset unique identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="eventIds"></param>
        /// <param name="beforeTripId">Before trip identifier.</param>
        /// <param name="afterTripId">After trip identifier.</param>
        Task<List<ModelTrip>> GetTripCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        /// <summary>
        /// Gets the trip collection by driver unique identifier.
        /// </summary>
        /// <returns>The trip collection by driver unique identifier.</returns>
        /// <param name="driverId">Driver identifier.</param>
        /// <param name="eventIds"></param>
        /// <param name="beforeTripId">Before trip identifier.</param>
        /// <param name="afterTripId">After trip identifier.</param>
        Task<List<ModelTrip>> GetTripCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        /// <summary>
        /// Gets the sub trip collection by trip unique identifier.
        /// </summary>
        /// <returns>The sub trip collection by trip unique identifier.</returns>
        /// <param name="tripId">Trip identifier.</param>
        /// <param name="viewMode">main or sub trip.</param>
        /// <param name="eventIds">Event identifiers.</param>
        Task<List<ModelSubTrip>> GetSubTripCollectionByTripIdAsync(long tripId, int viewMode, IEnumerable<long> eventIds);

        /// <summary>
        /// Gets the trip and out of trip event collection by asset unique identifier.
        /// </summary>
        /// <returns>The trip and out of trip event collection by asset unique identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="eventIds">Event ids</param>
        /// <param name="beforeTripId">Before trip identifier.</param>
        /// <param name="afterTripId">After trip identifier.</param>
        Task<ModelTripAndEventItemCollection> GetTripAndOutOfTripEventCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        /// <summary>
        /// Gets the trip and out of trip event collection by driver unique identifier.
        /// </summary>
        /// <returns>The trip and out of trip event collection by driver unique identifier.</returns>
        /// <param name="driverId">Driver identifier.</param>
        /// <param name="eventIds">Event ids</param>
        /// <param name="beforeTripId">Before trip identifier.</param>
        /// <param name="afterTripId">After trip identifier.</param>
        Task<ModelTripAndEventItemCollection> GetTripAndOutOfTripEventCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds, long? beforeTripId, long? afterTripId);

        /// <summary>
        /// Gets the combined trip information collection by asset unique identifier.
        /// </summary>
        /// <returns>The combined trip information collection by asset unique identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="eventIds">Event ids</param>
        /// <param name="beforeTripId">Before trip identifier.</param>
        /// <param name="afterTripId">After trip identifier.</param>
        /// <param name="lastCostEntryId">Last cost entry identifier.</param>
        /// <param name="lastFuelEntryId">Last fuel entry identifier.</param>
        /// <param name="lastEntryDate">Last entry date.</param>
        Task<ModelCombinedTripInfoCollection> GetCombinedTripInformationCollectionByAssetIdAsync(long assetId, IEnumerable<long> eventIds,
                     long? beforeTripId, long? afterTripId,
                     long? lastCostEntryId, long? lastFuelEntryId,
                     ModelZonedDateTime lastEntryDate);

        /// <summary>
        /// Gets the combined trip information collection by driver unique identifier.
        /// </summary>
        /// <returns>The combined trip information collection by driver unique identifier.</returns>
        /// <param name="driverId">Driver identifier.</param>
        /// <param name="eventIds">Event ids</param>
        /// <param name="beforeTripId">Before trip identifier.</param>
        /// <param name="afterTripId">After trip identifier.</param>
        /// <param name="lastCostEntryId">Last cost entry identifier.</param>
        /// <param name="lastFuelEntryId">Last fuel entry identifier.</param>
        /// <param name="lastEntryDate">Last entry date.</param>
        Task<ModelCombinedTripInfoCollection> GetCombinedTripInformationCollectionByDriverIdAsync(long driverId, IEnumerable<long> eventIds,
                    long? beforeTripId, long? afterTripId,
                    long? lastCostEntryId, long? lastFuelEntryId,
                    ModelZonedDateTime lastEntryDate);

        /// <summary>
        /// Updates the trip classification.
        /// </summary>
        /// <returns><c>true</c>, if trip classification was updated, <c>false</c> otherwise.</returns>
        /// <param name="tripId">Trip unique identifier.</param>
        /// <param name="classification">Classification.</param>
        Task<bool> UpdateTripClassificationAsync(long tripId, ModelTripClassificationType classification);

        /// <summary>
        /// Update Trip parameters
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Task<bool> UpdateTripParametersAsync(ModelTripUpdate model);

        #endregion

        #region Selection Server API

        /// <summary>
        /// Gets the server environment collection.
        /// </summary>
        /// <returns>The server environment collection.</returns>
        Task<List<ModelServerEnvironment>> GetServerEnvironmentCollectionAsync();

        #endregion

        #region Selection Country API

        /// <summary>
        /// Gets the country collection.
        /// </summary>
        /// <returns>The country collection.</returns>
        Task<List<ModelCountry>> GetCountryCollectionAsync();

        #endregion

        #region Selection Asset Type API

        /// <summary>
        /// Gets the asset type collection.
        /// </summary>
        /// <returns>The asset type collection.</returns>
        Task<List<ModelAssetType>> GetAssetTypeCollectionAsync();

        #endregion

        #region Selection Fuel Type API

        /// <summary>
        /// Gets the fuel type collection.
        /// </summary>
        /// <returns>The fuel type collection.</returns>
        Task<List<ModelFuelType>> GetFuelTypeCollectionAsync();

        #endregion

        #region Selection Icon And Color API

        /// <summary>
        /// Gets the asset icon and color collection.
        /// </summary>
        /// <returns>The asset icon and color collection.</returns>
        Task<ModelAssetIconAndColor> GetAssetIconAndColorCollectionAsync();

        #endregion

        #region Selection Measurement Unit Type API

        /// <summary>
        /// Gets the measurement unit type collection.
        /// </summary>
        /// <returns>The measurement unit type collection.</returns>
        Task<List<ModelMeasurementUnitType>> GetMeasurementUnitTypeCollectionAsync();

        #endregion

        #region Selection Consumption Unit Type API

        /// <summary>
        /// Gets the consumption unit type collection.
        /// </summary>
        /// <returns>The consumption unit type collection.</returns>
        Task<List<ModelConsumptionUnitType>> GetConsumptionUnitTypeCollectionAsync();

        #endregion

        #region Selection Country Display API

        /// <summary>
        /// Gets the country display format collection.
        /// </summary>
        /// <returns>The country display format collection.</returns>
        Task<List<ModelCountryDisplayFormat>> GetCountryDisplayFormatCollectionAsync();

        #endregion

        #region Selection Country Language API

        /// <summary>
        /// Gets the country language collection.
        /// </summary>
        /// <returns>The country language collection.</returns>
        Task<List<ModelCountryLanguage>> GetCountryLanguageCollectionAsync();

        #endregion

        #region Selection Country TimeZone API

        /// <summary>
        /// Gets the country time zone collection.
        /// </summary>
        /// <returns>The country time zone collection.</returns>
        Task<List<ModelCountryTimeZone>> GetCountryTimeZoneCollectionAsync();

        #endregion

        #region Selection Config Group API

        /// <summary>
        /// Gets the config group collection by asset unique identifier.
        /// </summary>
        /// <returns>The config group collection by asset unique identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        Task<List<ModelConfigGroup>> GetConfigGroupCollectionByAssetIdAsync(long assetId);

        #endregion

        #region Selection Location Colour API

        /// <summary>
        /// Gets the location colour collection.
        /// </summary>
        /// <returns>The location colour collection.</returns>
        Task<List<ModelLocationColour>> GetLocationColourCollectionAsync();

        #endregion

        #region Selection Location Shape API

        /// <summary>
        /// Gets the location shape type collection.
        /// </summary>
        /// <returns>The location shape type collection.</returns>
        Task<List<ModelLocationShapeType>> GetLocationShapeTypeCollectionAsync();

        #endregion

        #region Logbook Selection Cost API

        /// <summary>
        /// Gets the cost type collection.
        /// </summary>
        /// <returns>The cost type collection.</returns>
        Task<List<ModelBasicSelectionItem>> GetCostTypeCollectionAsync();

        #endregion

        #region Currency Selection API

        /// <summary>
        /// Gets the currency type collection.
        /// </summary>
        /// <returns>The currency type collection.</returns>
        Task<List<ModelCurrencyTypeItem>> GetCurrencyTypeCollectionAsync();

        #endregion

        #region Regional Settings Selection API

        /// <summary>
        /// Gets all regional settings selections.
        /// </summary>
        /// <returns>Regional settings model</returns>
        Task<ModelRegionalSettings> GetAllRegionalSettingsSelectionsAsync();

        #endregion

        #region Logbook CostType API

        /// <summary>
        /// Gets the cost entry collection by asset, from and to dates.
        /// </summary>
        /// <returns>The cost entry collection by asset, from and to dates.</returns>
        /// <param name="assetId">Asset unique identifier.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        Task<List<ModelCostEntry>> GetCostEntriesAsync(long assetId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Gets the cost entry async.
        /// </summary>
        /// <returns>The cost entry asynchronous.</returns>
        /// <param name="costEntryId">Cost entry identifier.</param>
        Task<ModelCostEntry> GetCostEntryAsync(long costEntryId);

        /// <summary>
        /// Saves the cost entry.
        /// </summary>
        /// <returns>The cost entry.</returns>
        /// <param name="costEntry">Cost entry.</param>
        Task<string> SaveCostEntryAsync(ModelCostEntry costEntry);

        /// <summary>
        /// Deletes the cost entry.
        /// </summary>
        /// <returns>The cost entry.</returns>
        /// <param name="costEntryId">Cost entry identifier.</param>
        /// <param name="recurringCostId">Cost entry identifier.</param>
        Task<bool> DeleteCostEntryAsync(long costEntryId, long recurringCostId = 0);

        #endregion

        #region Logbook FuelPurchase

        /// <summary>
        /// Gets the fuel purchase entry collection by date range.
        /// </summary>
        /// <returns>The fuel purchase entry collection by date range.</returns>
        /// <param name="assetId">Asset identifier.</param>
        /// <param name="fromDate">From date.</param>
        /// <param name="toDate">To date.</param>
        Task<List<ModelFuelPurchaseEntry>> GetFuelPurchaseEntryCollectionByDateRangeAsync(long assetId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Gets the fuel purchase entry by identifier.
        /// </summary>
        /// <returns>The fuel purchase entry by identifier.</returns>
        /// <param name="fuelEntryId">Fuel entry identifier.</param>
        Task<ModelFuelPurchaseEntry> GetFuelPurchaseEntryByIdAsync(long fuelEntryId);

        /// <summary>
        /// Gets the fuel purchase entry by asset identifier.
        /// </summary>
        /// <returns>The fuel purchase entry by asset identifier.</returns>
        /// <param name="assetId">Asset identifier.</param>
        Task<ModelFuelPurchaseEntry> GetLastFuelPurchaseEntryAssetIdByIdAsync(long assetId);

        /// <summary>
        /// Saves the fuel purchase entry.
        /// </summary>
        /// <returns>The fuel purchase entry.</returns>
        /// <param name="fuelEntry">Fuel entry.</param>
        Task<string> SaveFuelPurchaseEntryAsync(ModelFuelPurchaseEntry fuelEntry);

        /// <summary>
        /// Deletes the fuel purchase entry.
        /// </summary>
        /// <returns>The fuel purchase entry.</returns>
        /// <param name="fuelEntryId">Fuel entry identifier.</param>
        Task<bool> DeleteFuelPurchaseEntryAsync(long fuelEntryId);

        #endregion

        #region Conversion Utilities

        /// <summary>
        /// Gets the unit of measure conversion for the user.
        /// </summary>
        /// <returns>Measurement unit of measure asynchronous.</returns>
        /// <param name="unitType">Unit type</param>
        /// <param name="consumptionType">Consumption type.</param>
        /// <param name="measurementType">Measurement type.</param>
        Task<string> GetUserConversionUnitAsync(
            CoreEnums.UnitType unitType,
            CoreEnums.ConsumptionType consumptionType, CoreEnums.MeasurementType measurementType);

        /// <summary>
        /// converts a volume from current unit to desired unit, returning a ModelUnitOfMeasure
        /// </summary>
        /// <param name="currentVolume"></param>
        /// <param name="toLitreOrGallon"></param>
        /// <returns></returns>
        Task<ModelUnitOfMeasure> ConvertVolumeAsync(ModelUnitOfMeasure currentVolume, string toLitreOrGallon);

        #endregion

        #region Utilities - Ping API - No authentication

        /// <summary>
        /// Sits in the region marked as needing no authentication, so the caller can use it before
        /// any session exists. It takes a secretKey argument instead of the session token, and the
        /// result comes back as a plain string.
        /// </summary>
        Task<string> PingServerAsync(string secretKey);

        #endregion

        #region Utilities - Get Server Version API - No authentication

        /// <summary>
        /// Like PingServerAsync, it sits in the no-authentication region and takes a secretKey
        /// rather than a session. The server version comes back as a string, so callers that
        /// compare versions must parse it themselves.
        /// </summary>
        Task<string> GetServerVersionAsync(string secretKey);

        #endregion

        #region Utilities - Get ServerSettings API - No authentication

        /// <summary>
        /// It sits in the no-authentication region and needs a secretKey, so callers can read
        /// server settings before signing in. It returns a ModelServerSettings instead of a string.
        /// </summary>
        Task<ModelServerSettings> GetServerSettingsAsync(string secretKey);

        #endregion

        #region Utilities - Get AppSettings API - No authentication

        /// <summary>
        /// It sits in the no-authentication region and needs a secretKey, so callers can load app
        /// settings before signing in. It returns a ModelAppSettings.
        /// </summary>
        Task<ModelAppSettings> GetAppSettingsAsync(string secretKey);

        #endregion

        #region InvalidateCache

        /// <summary>
        /// Invalidates the cache.
        /// </summary>
        /// <param name="invalidateOptions">Invalidate options.</param>
        Task<string> InvalidateCacheAsync(ModelInvalidate invalidateOptions);

        #endregion

        #region Subscription Summary API

        /// <summary>
        /// Gets the subscription summary by organisation unique identifier.
        /// </summary>
        /// <returns>The subscription summary by organisation unique identifier asynchronous.</returns>
        Task<ModelSubscriptionSummary> GetSubscriptionSummaryByOrgIdAsync();

        #endregion

        #region Subscription Statment API

        /// <summary>
        /// Gets the subscription statement by identifier.
        /// </summary>
        /// <returns>The subscription statement by identifier asynchronous.</returns>
        /// <param name="statementId">Statement identifier.</param>
        Task<ModelSubscriptionStatementDetail> GetSubscriptionStatementDetailByIdAsync(long statementId);

        #endregion

        #region Subscription API

        /// <summary>
        /// Gets the subscription detail collection by organisation unique identifier.
        /// </summary>
        /// <returns>The subscription detail collection by organisation unique identifier asynchronous.</returns>
        Task<List<ModelSubscriptionDetail>> GetSubscriptionDetailCollectionByOrgIdAsync();

        /// <summary>
        /// Gets the subscription statement collection by organisation unique identifier.
        /// </summary>
        /// <returns>The subscription statement collection by organisation unique identifier asynchronous.</returns>
        Task<List<ModelSubscriptionStatement>> GetSubscriptionStatementCollectionByOrgIdAsync();

        /// <summary>
        /// Has subscriptions for any state by organisation unique identifier.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if subscriptions for any state by organisation unique identifier
        /// was hased, <c>false</c> otherwise.
        /// </returns>
        Task<bool> HasSubscriptionsForAnyStateByOrgIdAsync();

        /// <summary>
        /// Has any subscription by organisation unique identifier and state.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if any subscription by organisation unique identifier
        /// and state was hased, <c>false</c> otherwise.
        /// </returns>
        /// <param name="subscriptionState">Subscription state.</param>
        Task<bool> HasAnySubscriptionByOrgIdAndStateAsync(CoreEnums.SubscriptionState subscriptionState);

        #endregion

        #region Subscription Status API

        /// <summary>
        /// Gets the subscription entity state summary collection by organisation unique identifier.
        /// </summary>
        /// <returns>The subscription entity state summary collection by organisation unique identifier.</returns>
        Task<Dictionary<long, CoreEnums.SubscriptionState>> GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync();

        /// <summary>
        /// Gets the subscription entity status collection by organisation unique identifier.
        /// </summary>
        /// <returns>The subscription entity status collection by organisation unique identifier.</returns>
        Task<List<ModelSubscriptionEntityStatus>> GetSubscriptionEntityStatusCollectionByOrgIdAsync();

        #endregion

        #region Subscription Entity API

        /// <summary>
        /// Gets the commissioned subscription entity collection by date asynchronous.
        /// </summary>
        /// <returns>The commissioned subscription entity collection by date.</returns>
        /// <param name="commissionDate">Commission date.</param>
        Task<List<long>> GetCommissionedSubscriptionEntityCollectionByDateAsync(DateTime commissionDate);

        #endregion

        #region Subscription IMEI API

        /// <summary>
        /// Gets the subscription imei collection by identifier list asynchronous.
        /// </summary>
        /// <returns>The subscription imei collection by identifier list.</returns>
        /// <param name="subscriptionIds">Subscription identifiers.</param>
        Task<Dictionary<long, List<ModelSubscriptionImei>>> GetSubscriptionImeiCollectionByIdListAsync(
            IEnumerable<long> subscriptionIds);

        /// <summary>
        /// Gets the subscription imei asset detail collection by identifier list asynchronous.
        /// </summary>
        /// <returns>The subscription imei asset detail collection by identifier list.</returns>
        /// <param name="subscriptionIds">Subscription identifiers.</param>
        Task<Dictionary<long, List<ModelSubscriptionImeiAssetDetail>>> GetSubscriptionImeiAssetDetailCollectionByIdListAsync(
                IEnumerable<long> subscriptionIds);

        #endregion

        #region Subscription Payment API

        /// <summary>
        /// Gets the payment profile by organisation unique identifier.
        /// </summary>
        /// <returns>The payment profile by organisation unique identifier.</returns>
        Task<ModelSubscriptionPaymentProfile> GetPaymentProfileByOrgIdAsync();

        /// <summary>
        /// Has valid subscription by organisation unique identifier.
        /// </summary>
        /// <returns>
        /// <c>true</c>, if valid subscription by organisation unique identifier
        /// was hased, <c>false</c> otherwise.
        /// </returns>
        Task<bool> HasValidSubscriptionByOrgIdAsync();

        #endregion

        #region Reminder Classification API

        /// <summary>
        /// Gets the reminder classification collection by organisation identifier and category.
        /// </summary>
        /// <returns>The reminder classification collection by organisation identifier and category.</returns>
        /// <param name="category">Classification category.</param>
        Task<List<ModelReminderClassification>> GetReminderClassificationCollectionByOrgIdAndCategoryAsync(
            CoreEnums.ReminderClassificationCategory category);

        #endregion

        #region Reminder API

        /// <summary>
        /// Gets the reminder collection by organisation identifier.
        /// </summary>
        /// <returns>The reminder collection by organisation identifier.</returns>
        /// <param name="selectedSiteIds">Selected site identifiers.</param>
        Task<List<ModelReminderDetail>> GetReminderCollectionByOrgIdAsync(List<long> selectedSiteIds = null);

        /// <summary>
        /// Gets the reminder details by unique identifier.
        /// </summary>
        /// <returns>The reminder details by uniqueIdentifier.</returns>
        /// <param name="reminderId">Reminder identifier.</param>
        Task<ModelReminderDetail> GetReminderDetailsByIdAsync(long reminderId);

        /// <summary>
        /// Saves the reminder.
        /// </summary>
        /// <returns>The reminder.</returns>
        /// <param name="model">Model.</param>
        Task<string> SaveReminderAsync(ModelReminderDetail model);

        /// <summary>
        /// Saves the reminder classification.
        /// </summary>
        /// <returns>The reminder classification.</returns>
        /// <param name="model">Model.</param>
        Task<string> SaveReminderClassificationAsync(ModelReminderClassification model);

        /// <summary>
        /// Saves the reminder recipient collection.
        /// </summary>
        /// <returns>The reminder recipient collection.</returns>
        /// <param name="reminderId">Reminder unique identifier.</param>
        /// <param name="modelCollection">Model collection.</param>
        Task<string> SaveReminderRecipientCollectionAsync(long reminderId, List<ModelReminderRecipient> modelCollection);

        /// <summary>
        /// Deletes the reminder.
        /// </summary>
        /// <returns>The reminder.</returns>
        /// <param name="reminderId">Reminder unique identifier.</param>
        Task<string> DeleteReminderAsync(long reminderId);

        #endregion
    }
}

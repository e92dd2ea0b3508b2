/*
 * Lists the app's permissions as PairedPermission fields, each built by P from an Id and the user
 * permission it needs, and gathers them into ALL keyed by Id. GetPermissionsClaimBySystemUserType
 * hands out Ids from ALL and leaves out the AdminOnly ones for some user types. Static fields are
 * initialised in the order they are written, so the permission fields must stay above ALL and
 * AdminOnly, which read them.
 */
using System.Collections.Generic;
using System.Linq;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Constants
{
    /// <summary>
    /// The app's permissions by Id, each paired with the user permission it stands for. The Ids
    /// refused to ConsumerAdmin in MobileWebApiClientBase (11, 13, 20) are the driver and site ones.
    /// </summary>
    public static class CorePermissions
    {
        /// <summary>
        /// Several Ids share one user permission: 1 and 5 both need AssetsCanView, and 6, 7 and 13
        /// all need TripsCanView.
        /// </summary>
        public static readonly PairedPermission CanReadAssets = P(1, SystemUserPermissionType.AssetsCanView);
        public static readonly PairedPermission CanCreateAssets = P(2, SystemUserPermissionType.AssetsCanCreate);
        public static readonly PairedPermission CanUpdateAssets = P(3, SystemUserPermissionType.AssetsCanEdit);
        /// <summary>
        /// The only entry limited to one platform; every other entry takes P's default of All.
        /// </summary>
        public static readonly PairedPermission CanActivateUnit = P(4, SystemUserPermissionType.AssetsCanEdit, TalsaTixPlatformType.LightFleet);
        public static readonly PairedPermission CAN_READ_ASSET_SELECTIONS = P(5, SystemUserPermissionType.AssetsCanView);
        public static readonly PairedPermission CAN_READ_ASSET_TRIPS = P(6, SystemUserPermissionType.TripsCanView);
        public static readonly PairedPermission CAN_READ_TRIP_CLASSIFICATIONS = P(7, SystemUserPermissionType.TripsCanView);
        public static readonly PairedPermission CAN_UPDATE_TRIP_CLASSIFICATIONS = P(8, SystemUserPermissionType.TripsCanEdit);
        public static readonly PairedPermission CAN_CREATE_FUEL = P(9, SystemUserPermissionType.FuelCanCreate);
        public static readonly PairedPermission CAN_UPDATE_FUEL = P(10, SystemUserPermissionType.FuelCanEdit);
        public static readonly PairedPermission CAN_READ_DRIVER_SELECTIONS = P(11, SystemUserPermissionType.UsersCanView);
        public static readonly PairedPermission CAN_CREATE_COST = P(12, SystemUserPermissionType.CostsCanCreate);
        public static readonly PairedPermission CAN_READ_DRIVER_TRIPS = P(13, SystemUserPermissionType.TripsCanView);
        /// <summary>
        /// Ids are not contiguous, since 14 to 18 and 21 appear nowhere in this class, so callers
        /// must look Ids up in ALL and never index by position.
        /// </summary>
        public static readonly PairedPermission CAN_UPDATE_COST = P(19, SystemUserPermissionType.CostsCanEdit);
        public static readonly PairedPermission CAN_READ_SITES = P(20, SystemUserPermissionType.ManageSitesCanView);
        public static readonly PairedPermission CAN_READ_PERSONAL_PROFILE_PIC = P(22, SystemUserPermissionType.UsersCanView);
        public static readonly PairedPermission CAN_READ_NOTIFICATIONS = P(23, SystemUserPermissionType.EventNotificationsCanView);
        public static readonly PairedPermission CAN_CREATE_NOTIFICATIONS = P(24, SystemUserPermissionType.EventNotificationsCanCreate);

        /// <summary>
        /// ToDictionary throws on a repeated Id, so a new permission needs a fresh Id and must also
        /// be added to this array, or ALL and every claim list will miss it; a throw here surfaces
        /// as a TypeInitializationException on first use of the class.
        /// </summary>
        public static readonly Dictionary<int, PairedPermission> ALL = new[]
        {
            CanReadAssets, CanCreateAssets, CanUpdateAssets, CanActivateUnit, CAN_READ_ASSET_SELECTIONS, CAN_READ_ASSET_TRIPS,
            CAN_READ_TRIP_CLASSIFICATIONS, CAN_UPDATE_TRIP_CLASSIFICATIONS, CAN_CREATE_FUEL, CAN_UPDATE_FUEL, CAN_READ_DRIVER_SELECTIONS,
            CAN_CREATE_COST, CAN_READ_DRIVER_TRIPS, CAN_UPDATE_COST, CAN_READ_SITES, CAN_READ_PERSONAL_PROFILE_PIC,
            CAN_READ_NOTIFICATIONS, CAN_CREATE_NOTIFICATIONS
        }.ToDictionary(p => p.Id);

        // Managing assets, commissioning units and creating rules are for administrators only.
        static readonly int[] AdminOnly = { CanCreateAssets.Id, CanUpdateAssets.Id, CanActivateUnit.Id, CAN_CREATE_NOTIFICATIONS.Id };

        /// <summary>
        /// The permission Ids a user type may claim: none without a user (or for a system
        /// account), all but the administrator ones for drivers and basic users, all for the rest.
        /// </summary>
        public static List<int> GetPermissionsClaimBySystemUserType(SystemUserType systemUserType) => systemUserType switch
        {
            SystemUserType.None or SystemUserType.M2mSystem => new List<int>(),
            SystemUserType.Mobile or SystemUserType.Basic => ALL.Keys.Except(AdminOnly).ToList(),
            _ => ALL.Keys.ToList()
        };

        /// <summary>
        /// The light and premium Ids both get the same cast enum value, so AssetsCanView yields one
        /// number for both; the platform defaults to All.
        /// </summary>
        static PairedPermission P(int id, SystemUserPermissionType permission, TalsaTixPlatformType platform = TalsaTixPlatformType.All) =>
            new PairedPermission { Id = id, LightPermissionId = (long)permission, PremiumPermissionId = (long)permission, AllowedPlatform = platform };
    }
}

/*
 * Shared enumerations, nested in one class so callers name them as CoreEnums.X. Most are
 * byte-backed, so every value must fit 0 to 255; ClipStatus, LibraryEventType, PlatformTypeEnum,
 * ServerSideEventType and UnitType are int. Many members are aliases that reuse another member's
 * value. Parsing either name gives the same value, but ToString on a shared value may return
 * either name, which matters if names are stored or compared as text.
 */
using System;
using System.ComponentModel;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Enums
{
    public class CoreEnums
    {
        /// <summary>
        /// All takes 0, so an unset field of this type reads as All.
        /// </summary>
        public enum AssetDeviceType : byte
        {
            All = 0,
            TalsaTix2000 = 1,
            Teltonika = 2
        }

        public enum AssetImageType : byte
        {
            /// <summary>
            /// The MIME type sits in a Description attribute and is read through reflection: the
            /// DescriptionAttribute on Png gives image/png. Jpeg is 0 and so is the default.
            /// </summary>
            [Description("image/jpeg")]
            Jpeg = 0,
            [Description("image/png")]
            Png = 1,
            [Description("image/gif")]
            Gif = 2,
            [Description("image/x-ms-bmp")]
            Bmp = 3
        }

        /// <summary>
        /// Error is 0, so an unset result reads as a failure. The aliases take no new numbers, and
        /// explicit numbering resumes at 10 after SuccessWithTemporaryPassword at 9.
        /// </summary>
        public enum AuthenticateResultStatus : byte
        {
            Error = 0,
            Success = 1,
            TemporyPasswordExpired = 2,
            InvalidCredentials = 3,
            Locked = 4,
            Disabled = 5,
            Unauthorised = 6,
            Unverified = 7,
            Inactive = 8,
            SuccessWithTemporaryPassword = 9,
            Fail = Error,
            Expired = TemporyPasswordExpired,
            /// <summary>
            /// BadCredentials and PasswordInvalid both equal InvalidCredentials, so three names map
            /// to 3.
            /// </summary>
            BadCredentials = InvalidCredentials,
            PasswordInvalid = InvalidCredentials,
            NoConnection = 10,
            ConnectionProblem = 11,
            ConversionError = 12,
            UnableToResolve = 13,
            Incorrect_app_version = 14,
            NotTrusted = 15,
            NotTrustedInsecure = 16,
            NotValid = 17,
           
        }

        /// <summary>
        /// Numbering starts at 1 with no zero member, so default(CacheExpiryType) is 0, which
        /// matches no name.
        /// </summary>
        public enum CacheExpiryType : byte
        {
            Sliding = 1,
            Absolute = 2,
            AbsoluteExpirationRelativeToNow = 3
        }

        /// <summary>
        /// Each member is its own bit, so values combine: MemOnly | RedisOnly is 6. MemAndRedis is
        /// bit 1 on its own, not that combination, and there is no zero member, so a value of 0 has
        /// no name.
        /// </summary>
        [Flags]
        public enum CacheType : byte
        {
            MemAndRedis = 1,
            MemOnly = 2,
            RedisOnly = 4
        }

        public enum CathexisVideoFormat : byte
        {
            RequestHighResolutionVideo = 0,
            CathexisLinkCarrier = 1,
            ViewCombinedVideoClip = 2,
            ViewImageClip = 3,
            Audio = 4
        }

        /// <summary>
        /// Int-backed because 1000001 and 1000002 exceed the byte range. They sit apart from the 0
        /// to 6 sequence, so a range check such as status &lt;= Unavailable leaves them out.
        /// </summary>
        public enum ClipStatus
        {
            None = 0,
            Unfetched = 1,
            Requested = 2,
            Fetching = 3,
            Fetched = 4,
            Failed = 5,
            Unavailable = 6,

            Idle = 1000001,
            WaitingForDevice = 1000002
        }

        /// <summary>
        /// KmPerUnit aliases DistanceUnitsPerVolumeUnits at 0, the default.
        /// </summary>
        public enum ConsumptionType : byte
        {
            DistanceUnitsPerVolumeUnits = 0,
            VolumeUnitsPer100DistanceUnits = 1,
            KmPerUnit = DistanceUnitsPerVolumeUnits,
            FuelPurchase = 2
        }

        /// <summary>
        /// Vehicle and Driver alias Asset (0) and User (1). ReminderEntityType numbers Asset 1 and
        /// User 2, so casting the raw byte between the two enums turns User (1) into Asset.
        /// </summary>
        public enum EntityType : byte
        {
            Asset = 0,
            User = 1,
            Vehicle = Asset,
            Driver = User
        }

        public enum EventType : byte
        {
            Library = 0,
            ServerSide = 1
        }

        public enum HttpMethodName : byte
        {
            Get = 0,
            Post = 1,
            Put = 2,
            Delete = 3
        }

        public enum IgnitionStatus : byte
        {
            Unknown = 0,
            On = 1,
            Off = 2
        }

        /// <summary>
        /// Speeding appears twice, as SpeedingDeviceType (1) and SpeedingServerType (9), so a test
        /// against one value does not match the other.
        /// </summary>
        public enum LibraryEventType
        {
            Unknown = 0,
            SpeedingDeviceType = 1,
            HarshAcceleration = 2,
            HarshBraking = 3,
            HarshCornering = 4,
            ExcessiveIdling = 5,
            PowerDisconnect = 6,
            PowerReconnect = 7,
            LowVehicleBattery = 8,
            SpeedingServerType = 9
        }

        /// <summary>
        /// SemiMetricUK aliases SemiMetricUk. The names differ only in case, so a case-sensitive
        /// Enum.Parse accepts either, and both give 6.
        /// </summary>
        public enum MeasurementType : byte
        {
            Metric = 0,
            Imperial = 1,
            USImperial = 2,
            MetricHiRes = 3,
            SemiMetricUsGallons = 4,
            SemiMetricCanada = 5,
            SemiMetricUk = 6,
            SemiMetricUK = SemiMetricUk
        }

        /// <summary>
        /// None aliases Unknown (0), and the last member equals LightFleet (2). All is 1 here,
        /// whereas AssetDeviceType puts All at 0.
        /// </summary>
        public enum TalsaTixPlatformType : byte
        {
            Unknown = 0,
            All = 1,
            LightFleet = 2,
            PremiumFleet = 3,
            None = Unknown,
            TalsaTixLight = LightFleet
        }

        public enum TalsaTixRsoType : byte
        {
            Unknown = 0,
            MFMM = 1,
            TalsaTixNow = 2,
            AAConnected = 3
        }

        /// <summary>
        /// Error is 0; Failure, Success, AlreadyExist and NotFound alias Error, Successful,
        /// ImeiAlreadyInUse and ImeiNotFound.
        /// </summary>
        public enum MobileDeviceRegistrationStatus : byte
        {
            Error = 0,
            Successful = 1,
            ImeiAlreadyInUse = 2,
            NoSubscriptionCredits = 3,
            ImeiNotFound = 4,
            IoTError = 5,
            Failure = Error,
            Success = Successful,
            AlreadyExist = ImeiAlreadyInUse,
            NotFound = ImeiNotFound
        }

        public enum MobileExeceptionType : byte
        {
            GeneralException = 0,
            ValidationException = 1,
            FailedAuthentication = 2,
            ActionNotAuthorised = 3,
            MethodNotFound = 4,
            NotImplemented = 5
        }

        /// <summary>
        /// Stationary shares 2 with NotMoving.
        /// </summary>
        public enum MovementStatus : byte
        {
            Unknown = 0,
            Moving = 1,
            NotMoving = 2,
            NoMobileDevice = 3,
            TabsPosition = 4,
            Stationary = NotMoving
        }

        /// <summary>
        /// Assets (0) has two aliases, AssetsOnly and Vehicle. AssetsWithDrivers aliases
        /// Assetwithdrivers, and those two names differ only in case.
        /// </summary>
        public enum NotificationRuleType : byte
        {
            Assets = 0,
            Drivers = 1,
            Assetwithdrivers = 2,
            DurationWithinLocation = 3,
            AssetsOnly = Assets,
            DriversOnly = Drivers,
            AssetsWithDrivers = Assetwithdrivers,
            Vehicle = Assets
        }

        public enum NotificationStatus : byte
        {
            Unknown = 0,
            Sent = 1,
            Listed = 2,
            Read = 3
        }

        /// <summary>
        /// Int-backed and starts at iOS = 1, so 0 has no name.
        /// </summary>
        public enum PlatformTypeEnum
        {
            iOS = 1,
            Android = 2,
            Phone = 3,
            Store = 4
        }

        /// <summary>
        /// All is 0, so the default category is All.
        /// </summary>
        public enum ReminderClassificationCategory : byte
        {
            All = 0,
            Asset = 1,
            User = 2,
            Custom = 3
        }

        /// <summary>
        /// No zero member: the default 0 names neither Asset (1) nor User (2).
        /// </summary>
        public enum ReminderEntityType : byte
        {
            Asset = 1,
            User = 2
        }

        public enum ReminderRecipientType : byte
        {
            Email = 1,
            Mobile = 2
        }

        /// <summary>
        /// None is 8, not 0, so default(SelectedDateType) is Today. Week, Yesterdays7Days and
        /// Monthly alias LastWeek (2), Last7Days (3) and ThisMonth (5).
        /// </summary>
        public enum SelectedDateType : byte
        {
            Today = 0,
            Yesterday = 1,
            LastWeek = 2,
            Last7Days = 3,
            ThisWeek = 4,
            ThisMonth = 5,
            ThisYear = 6,
            Custom = 7,
            None = 8,
            Week = LastWeek,
            Yesterdays7Days = Last7Days,
            Monthly = ThisMonth
        }

        /// <summary>
        /// LocationStarted, LocationMovementBetween and LocationDurationAt alias 3, 5 and 6.
        /// </summary>
        public enum ServerSideEventType 
        {
            Unknown = 0,
            LocationEntry = 1,
            LocationExit = 2,

            LocationStart = 3,
            LocationStopped = 4,

            MovementBetween = 5,
            DurationAtLocation = 6,
            FuelLevel = 7,

            LocationStarted = LocationStart,
            LocationMovementBetween = MovementBetween,
            LocationDurationAt = DurationAtLocation
        }

        /// <summary>
        /// Active is 0, so an unset state reads as Active. InArrears (4) carries three aliases and
        /// Suspended (5) carries two.
        /// </summary>
        public enum SubscriptionState : byte
        {
            Active = 0,
            Assessing = 1,
            Canceled = 2,
            Error = 3,
            InArrears = 4,
            Suspended = 5,
            NoSubscription = 6,
            SubscriptionInArrears = InArrears,
            Arrears = InArrears,
            PastDue = InArrears,
            SubscriptionSuspended = Suspended,
            InTrashCan = Suspended
        }

        /// <summary>
        /// Starts at 1, so 0 names no term.
        /// </summary>
        public enum SubscriptionTerm : byte
        {
            Annual = 1,
            Monthly = 2,
            OnceOff = 3
        }

        /// <summary>
        /// Permissions are grouped by area in tens: each area starts at a multiple of ten plus one,
        /// for example Reminders 51 to 53 and Manage Subscription 111 to 113. An area can gain
        /// members up to the next multiple of ten without clashing. The byte range ends at 255, and
        /// there is no zero member.
        /// </summary>
        public enum SystemUserPermissionType : byte
        {
            //Assets
            AssetsCanView = 1,
            AssetsCanCreate = 2,
            AssetsCanEdit = 3,
            AssetsCanDelete = 4,
            AssetsCanEditVin = 5,
            AssetsCanAccessConfigGroup = 6,
            AssetsCanUpdateConfigGroup = 7,

            //Users
            UsersCanView = 11,
            UsersCanCreate = 12,
            UsersCanEdit = 13,

            //Locations
            LocationsCanView = 21,
            LocationsCanCreate = 22,
            LocationsCanEdit = 23,

            //Manage Sites
            ManageSitesCanView = 31,
            ManageSitesCanCreate = 32,
            ManageSitesCanEdit = 33,

            //Manage Users
            ManageUsersCanView = 41,
            ManageUsersCanCreate = 42,
            ManageUsersCanEdit = 43,

            //Reminders
            RemindersCanView = 51,
            RemindersCanCreate = 52,
            RemindersCanEdit = 53,

            //EventNotifications
            EventNotificationsCanView = 61,
            EventNotificationsCanCreate = 62,
            EventNotificationsCanEdit = 63,

            //Trips
            TripsCanView = 71,
            TripsCanCreate = 72,
            TripsCanEdit = 73,

            //Fuel
            FuelCanView = 81,
            FuelCanCreate = 82,
            FuelCanEdit = 83,

            //Costs
            CostsCanView = 91,
            CostsCanCreate = 92,
            CostsCanEdit = 93,

            //Billing Info
            BillingInfoCanView = 101,
            BillingInfoCanCreate = 102,
            BillingInfoCanEdit = 103,

            //Manage Subscription
            ManageSubscriptionCanView = 111,
            ManageSubscriptionCanCreate = 112,
            ManageSubscriptionCanEdit = 113
        }

        /// <summary>
        /// None is 0. Driver aliases Mobile (1), and both OrgAdmin and Principal alias Admin (3).
        /// </summary>
        public enum SystemUserType : byte
        {
            None = 0,
            Mobile = 1,
            Basic = 2,
            Admin = 3,
            Support = 4,
            AdminBilling = 5,
            Premium = 6,
            ConsumerAdmin = 7,
            SignUpAdmin = 8,
            M2mSystem = 9,
            Driver = Mobile,
            NormalUser = Basic,
            OrgAdmin = Admin,
            Principal = Admin
        }

        /// <summary>
        /// Business is 0, so an unset classification reads as Business.
        /// </summary>
        public enum TripClassification : byte
        {
            Business = 0,
            Private = 1
        }

        /// <summary>
        /// Explicitly int-backed and numbered 0 to 10 in declaration order.
        /// </summary>
        public enum UnitType : int
        {
            Acceleration = 0,
            Altitude = 1,
            Consumption = 2,
            DurationConsumption = 3,
            Length = 4,
            Speed = 5,
            Volume = 6,
            Temperature = 7,
            Weight = 8,
            Distance = 9,
            Fuel = 10
        }
    }
}

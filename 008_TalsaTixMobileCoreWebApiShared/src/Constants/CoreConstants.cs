namespace TalsaTix.Mobile.Core.WebApi.Shared.Constants
{
    /// <summary>
    /// Values shared by the client and the services. Changing a string here changes what goes over
    /// the wire and what is stored.
    /// </summary>
    public static class CoreConstants
    {
        /// <summary>
        /// Security related constants.
        /// </summary>
        public static class Security
        {
            /// <summary>
            /// This key used when encoding/decoding the I value in the token and when a new session is generated.
            /// </summary>
            public const string GeneralSecurityKey = "<general-security-key>";

            /// <summary>
            /// Default session timeout.
            /// </summary>
            public const int SessionTimoutDefaultInMinutes = 2880;       //2 Days
            /// <summary>
            /// Keys used at the AuthenticationService for claim signing and such.
            /// </summary>
            public static class AuthServiceKeys
            {
                //=== Keys for Auth Service: ===
                /// <summary>
                /// This is the key used at the Auth Service for siging authentication claim tokens, 
                /// and to confirm claims were signed by us only when validated at any time in any service.
                /// </summary>
                public static string SigningIssuerKey => "<signing-issuer-key>";
            }

            /// <summary>
            /// Audience name as defined in the system. The claim issuer identity.
            /// </summary>
            public static class SessionClaims
            {
                /// <summary>
                /// Identifier Issuer name
                /// </summary>
                public const string IssuerName = "https://identity.fleetvendor.example";

                /// <summary>
                /// Identifier representation of the producer of the token. Account
                /// </summary>
                public const string AudienceName = "http://fleetmobileapi.fleetvendor.example";


                //### Profile Settings" Claim supporting our P.U.S.H. Strategy: ###
                /// <summary>
                /// Shortcut name of the Platform we are requested to build a responce for. (eg wa, ms, mobile, app or fleet)
                /// </summary>
                public const string PlatformType = "pt";

                /// <summary>
                /// Shortcut name of environment in which we are building responses for. (eg prd, uat, snd or dev)
                /// </summary>
                public const string EnvironmentName = "ev";

                //### User Account Information" ###
                /// <summary>
                /// The User's account type eg Standard, Demo, or Admin.
                /// </summary>
                public const string SystemUserType = "ut";

                /// <summary>
                /// Short name of User's account for lookup on identity server.
                /// </summary>
                public const string AccountId = "ui";

                /// <summary>
                /// Log-In or User Name, not really used for anything other than display on profile/settings screen.
                /// </summary>
                public const string UserName = "un";

                /// <summary>
                /// User Account's Local Short Name in full format, ie en_GB, en_ZA or pt_PT
                /// </summary>
                public const string LocalShortName = "lg";

                /// <summary>
                /// The User's Timezone Id as a string. ie South Africa Standard Time, E Australia Standard Time, or Mid-Atlantic Standard Time
                /// </summary>
                public const string TimeZoneId = "tz";

                /// <summary>
                /// User's Measurement preference, used to convert km/s (distance/speed) to preferred unit and tooltips.
                /// </summary>
                public const string MeasurementType = "mt";

                /// <summary>
                /// User's Consumption Type preference, used to convert l/100km to preferred unit and tooltips.
                /// </summary>
                public const string ConsumptionType = "ct";

                /// <summary>
                /// Set of Permissions to determine what the user can see in TEO.
                /// </summary>
                public const string PermissionList = "pl";
            }
        }

        /// <summary>
        /// Common api values.
        /// </summary>
        public static class ApiResponse
        {
            public const string True = "true";
            public const string False = "false";
            public const string Active = "active";
        }

        /// <summary>
        /// General application settings which is safe to be cached in memory. ie we do not ever need to check the server.
        /// </summary>
        public static class ApplicationSettings
        {
            /// <summary>
            /// A mutable static field, so its value is shared across the whole process.
            /// </summary>
            public static bool IsDevEnv;

            /// <summary>
            /// An increment accumulator for how many times the webclient has made a call since the services started.
            /// This is used for penetration testing, and will not be zero because anything in startup (config file reads) gets taken into account too.
            ///  Note that this will loop back from 0 at some point if the count gets high enough.
            /// </summary>
            public static long WebRequestCounter;
        }

        /// <summary>
        /// Memory cached, and redis cached items will automatic expire after the indicated time-out.
        /// There are some constants for standard times, but care must be take when choosing an expiry time.
        /// It is usually simple to delay the loading of some of our seed/base data, userProfile data, via the UI,
        /// rather that any data or options selectable/required should be done server side via the user info and seed data caches.
        /// We may need to remove this cache later on, and the usage of not SensitiveDataCacheTerm.
        /// The future direction is to build most of our page/view data in services and send to mobile devices/packaged spa.
        /// </summary>
        public static class CacheTimeouts
        {
            /// <summary>
            /// Values are in minutes, as the named entries show: 0.5 = 30 seconds, 1440 = 24 hours.
            /// </summary>
            public const double CacheExpiryShortTerm = 1.0;
            /// <summary>
            /// ShortTerm, MediumTerm and LongTerm equal the 1-minute, 10-minute and 1-hour entries.
            /// </summary>
            public const double CacheExpiryMediumTerm = 10.0;
            public const double CacheExpiryLongTerm = 60.0;

            public const double CacheExpiry30Secs = 0.5;
            public const double CacheExpiry1Min = 1.0;
            public const double CacheExpiry2Min = 2.0;
            public const double CacheExpiry3Min = 3.0;
            public const double CacheExpiry5Min = 5.0;
            public const double CacheExpiry10Min = 10.0;
            public const double CacheExpiry15Min = 15.0;
            public const double CacheExpiry30Min = 30.0;
            public const double CacheExpiry45Min = 45.0;
            public const double CacheExpiry1Hour = 60.0;
            public const double CacheExpiry2Hour = 120.0;
            public const double CacheExpiry3Hour = 180.0;
            public const double CacheExpiry6Hours = 360.0;
            public const double CacheExpiry24Hours = 1440.0;
            public const double CacheExpiry48Hours = 2880.0;

            /// <summary>
            /// 600000 minutes is about 416 days. The entry still expires; "Never" is only nominal.
            /// </summary>
            public const double CacheExpiryNever = 600000.0;
        }

        public static class CacheInvalidateFunctions
        {
            /// <summary>
            /// The constant's value matches its name, so it can be referred to by that name.
            /// </summary>
            public const string InvalidateMemoryCacheForUserProfile = "InvalidateMemoryCacheForUserProfile";
        }

        /// <summary>
        /// The Consumption Type refered to in the systems User Preferences.
        /// </summary>
        public static class ConsumptionType
        {
            /// <summary>
            /// These are the exact display strings the preference carries and are compared as
            /// written, so the wording must not change.
            /// </summary>
            public const string VolumeUnitsPer100DistanceUnits = "Volume units/100 Distance units (e.g. l/100km)";
            public const string DistanceUnitsPerVolumeUnits = "Distance units/Volume units (e.g. km/l or mpg)";
        }

        /// <summary>
        /// Specific DateTime formatting string used for WebApi calls.
        /// </summary>
        public static class DateFormats
        {
            /// <summary>
            /// "zzz" writes the offset with a colon, for example +02:00. The upper-case and
            /// Pascal-case entries hold identical values.
            /// </summary>
            public const string ISO_DATE_FORMAT_WITH_OFFSET = "yyyy-MM-ddTHH:mm:sszzz";
            public const string ISO_DATE_FORMAT = "yyyy-MM-ddTHH:mm:ss";
            public const string ISO_DATE_ONLY_FORMAT = "yyyy-MM-dd";

            public const string IsoDateFormatWithOffset = "yyyy-MM-ddTHH:mm:sszzz";

            public const string IsoDateFormat = "yyyy-MM-ddTHH:mm:ss";

            public const string IsoDateOnlyFormat = "yyyy-MM-dd";

            public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

            /// <summary>
            /// "tt" writes the culture's AM/PM designator, so the output depends on the formatting
            /// culture.
            /// </summary>
            public const string DateTimeFormat12Hr = "yyyy-MM-dd h:mm:ss tt";

            public const string TimeFormat12Hr = "h:mm tt";

            public const string DateTimeFormatFull = "yyyy-MM-dd HH:mm:ss.fff";
        }

        /// <summary>
        /// System DeviceToken string
        /// </summary>
        public static class DeviceToken
        {
            public const string ApplicationIdKey = "ApplicationId";
            public const string DeviceTokenIdentifierKey = "DeviceToken";
            /// <summary>
            /// The value ends in UTC, so the date stored under this key is expected in UTC.
            /// </summary>
            public const string DeviceTokenDateKey = "DeviceTokenDateUTC";
        }

        public static class DtoMeasurementType
        {
            /// <summary>
            /// Display-form values, spaces and brackets included. They are matched as exact
            /// strings.
            /// </summary>
            public const string Metric = "Metric";
            public const string ImperialUK = "Imperial (UK)";
            public const string ImperialUS = "Imperial (US)";
            public const string MetricHighRes = "Metric (High res)";
            public const string SemiMetricUSGallons = "Semi-metric (US gallons)";
            public const string SemiMetricCanada = "Semi-metric (Canada)";
            public const string SemiMetricUK = "Semi-metric (UK)";
        }

        public static class Headers
        {
            public const string HeaderAcceptEncodingValue = "gzip";
            public const string HeaderAuthorization = "Authorization";

            public const string HeaderAuthSchemeName = "Bearer";

            /// <summary>
            /// Same header set as Fleet with a different prefix. A value sent under one prefix is
            /// not read under the other.
            /// </summary>
            public static class CyroNex
            {
                public const string HeaderCorrelationId = "x-talsatix-cyronex-cid";
                public const string EnvironmentName = "x-talsatix-cyronex-env";
                public const string PlatformType = "x-talsatix-cyronex-plat";
                public const string HeaderUserName = "x-talsatix-cyronex-usn";
                public const string HeaderAccountId = "x-talsatix-cyronex-acc";
                public const string HeaderOrgId = "x-talsatix-cyronex-orgid";
            }

            public static class Fleet
            {
                public const string HeaderCorrelationId = "x-talsatix-fleet-cid";
                public const string EnvironmentName = "x-talsatix-fleet-env";
                public const string PlatformType = "x-talsatix-fleet-plat";
                public const string HeaderUserName = "x-talsatix-fleet-usn";
                public const string HeaderAccountId = "x-talsatix-fleet-acc";
                public const string HeaderOrgId = "x-talsatix-fleet-orgid";
            }
        }

        /// <summary>
        /// HTTP Status Code reserved for server to client standards
        /// </summary>
        public static class HttpStatusCodes
        {
            /// <summary>
            /// Only these two codes get named constants.
            /// </summary>
            public const int Success = 200;
            public const int NotAuthorized = 401;
        }

        /// <summary>
        /// Json related constants
        /// </summary>
        public static class Json
        {
            public const string JsonContentType = "application/json";
            public const string TextContentType = "text";
        }

        /// <summary>
        /// The provider type for the Live Streaming service.
        /// </summary>
        public enum ProviderType
        {
            /// <summary>
            /// None is first, so it has the value 0 and is the enum's default. Reordering the
            /// members changes their numeric values.
            /// </summary>
            None,
            Streamax,
            Cathexis,
            Vidtronix
        }
    }
}

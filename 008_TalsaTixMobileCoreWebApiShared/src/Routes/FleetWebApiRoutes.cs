/*
 * Defines the relative paths and HTTP verbs of the fleet web API, grouped by feature area, as
 * compile-time strings plus shared route-definition objects. Each nested class has a
 * ControllerName prefix and a GroupName label. Each endpoint is a segment constant paired with a
 * static readonly WebRouteDefinition, built from an HTTP verb, a controller prefix and that
 * segment. GetFullApiRoute joins a prefix and a segment with one slash to form a relative path.
 * The only state is the set of definition objects, which each nested class builds once in its own
 * static initialisation. Const segments may be declared after the definitions that use them,
 * because constants do not depend on initialisation order.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Routes
{
    using TalsaTix.Mobile.Core.WebApi.Shared.Http;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    /// <summary>
    /// Holds no instance state. Its only method is GetFullApiRoute, and everything else is a nested
    /// class, so a route is read as FleetWebApiRoutes.AreaRoutes.Member. Every nested area's static
    /// fields are set up independently the first time that nested type is used, so touching
    /// AssetRoutes never builds the notification or trip definitions.
    /// </summary>
    public class FleetWebApiRoutes
    {
        #region Service(s) Route(s) Name

        /// <summary>
        /// Joins a controller prefix and a route segment with exactly one slash. It does not trim
        /// or check either part, and it adds no leading slash, so the result stays relative. For
        /// example, ("api/locations", "get-location-by-id-async") gives
        /// "api/locations/get-location-by-id-async". Any {placeholder} text in the segment is
        /// copied through unchanged.
        /// </summary>
        public static string GetFullApiRoute(string controllerName, string routeName)
        {
            // C# string concatenation treats a null operand as empty, so a null controller name
            // gives "/segment" and a null route gives "controller/" instead of throwing.
            return controllerName + "/" + routeName;
        }
        #endregion

        #region Home Routes

        /// <summary>
        /// Holds only plain string constants and no WebRouteDefinition. Any full path for these
        /// endpoints has to be composed by the caller, for example through GetFullApiRoute.
        /// </summary>
        public class HomeRoutes
        {
            #region Controller
            /// <summary>
            /// Because ControllerName and the other members here are const, every assembly that
            /// reads them compiles the literal text in. A changed value reaches those assemblies
            /// only after they are rebuilt.
            /// </summary>
            public const string ControllerName = "api/home";
            #endregion

            #region Group
            /// <summary>
            /// Here GroupName has the same text as ControllerName. Nothing in this file reads
            /// GroupName to build a path, so route definitions do not depend on it.
            /// </summary>
            public const string GroupName = "api/home";
            #endregion

            /// <summary>
            /// Index is a bare slash rather than a named word. Unlike the other segments, it
            /// carries only separator text, so joining it adds a slash rather than a new path word.
            /// </summary>
            public const string Index = "/";
            /// <summary>
            /// GetFullApiRoute(ControllerName, Health) gives "api/home/Health". The capital H is
            /// part of the value and is sent exactly as written.
            /// </summary>
            public const string Health = "Health";
        }

        #endregion

        #region Test Routes

        /// <summary>
        /// Like HomeRoutes, it exposes segment strings only, with no WebRouteDefinition objects. It
        /// is also the one area where ControllerName and GroupName carry different text.
        /// </summary>
        public class TestRoutes
        {
            #region Controller
            /// <summary>
            /// This is the prefix a caller would pass to GetFullApiRoute for the test segments
            /// below. For example, with UpdateTestValue it gives "api/tests/update-value-async".
            /// </summary>
            public const string ControllerName = "api/tests";
            #endregion

            #region Group
            /// <summary>
            /// This is "api/testing", not "api/tests". The two constants cannot be swapped without
            /// changing what a caller addresses.
            /// </summary>
            public const string GroupName = "api/testing";
            #endregion

            #region Controller
            /// <summary>
            /// The member name and its path text differ; callers reach the server through the
            /// string value. Renaming the member only affects source code, while editing the value
            /// changes the path sent.
            /// </summary>
            public const string GetTestValueByValue = "get-value-by-id-async";

            /// <summary>
            /// Joined with ControllerName this gives "api/tests/get-values-by-groupid-async". The
            /// group id itself is not part of the path text.
            /// </summary>
            public const string GetTestValueCollectionByGroupId = "get-values-by-groupid-async";

            /// <summary>
            /// Only a segment string exists for this operation, so no HTTP verb is fixed for it in
            /// this file.
            /// </summary>
            public const string UpdateTestValue = "update-value-async";

            /// <summary>
            /// As with UpdateTestValue, no WebRouteDefinition pairs this segment with a verb;
            /// whoever composes the request chooses one.
            /// </summary>
            public const string DeleteTestValue = "delete-value-async";
            #endregion
        }
        #endregion

        #region Session Routes

        /// <summary>
        /// The five definitions in this class come before the const segments they use. This
        /// compiles and initialises correctly only because those segments are constants rather than
        /// static readonly fields.
        /// </summary>
        public class SessionRoutes
        {
            #region Controller
            /// <summary>
            /// Every session definition, including the PUT ones, passes this same prefix, so all
            /// session paths begin "api/sessions/".
            /// </summary>
            public const string ControllerName = "api/sessions";
            #endregion

            #region Group
            /// <summary>
            /// Here GroupName has the same text as ControllerName, but the session definitions pass
            /// only ControllerName.
            /// </summary>
            public const string GroupName = "api/sessions";
            #endregion

            #region Controller
            /// <summary>
            /// All session routes are Post
            /// except for <see cref="SessionRefreshRoute"/>
            /// and <see cref="SessionLogoutRoute"/> which
            /// are PUT according to API feedback.
            /// </summary>
            public static readonly WebRouteDefinition SessionLoginRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, SessionLogin, null);

            /// <summary>
            /// All session routes are Post
            /// except for <see cref="SessionRefreshRoute"/>
            /// and <see cref="SessionLogoutRoute"/> which
            /// are PUT according to API feedback.
            /// </summary>
            public static readonly WebRouteDefinition SessionRefreshRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SessionRefresh, null);

            /// <summary>
            /// All session routes are Post
            /// except for <see cref="SessionRefreshRoute"/>
            /// and <see cref="SessionLogoutRoute"/> which
            /// are PUT according to API feedback.
            /// </summary>
            public static readonly WebRouteDefinition SessionLogoutRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SessionLogout, null);

            /// <summary>
            /// All session routes are Post
            /// except for <see cref="SessionRefreshRoute"/>
            /// and <see cref="SessionLogoutRoute"/> which
            /// are PUT according to API feedback.
            /// </summary>
            public static readonly WebRouteDefinition SendForgotPasswordEmailRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, SendForgotPasswordEmail, null);

            /// <summary>
            /// All session routes are Post
            /// except for <see cref="SessionRefreshRoute"/>
            /// and <see cref="SessionLogoutRoute"/> which
            /// are PUT according to API feedback. This allows
            /// users to reload the settings whenever they change
            /// the organisation.
            /// </summary>
            public static readonly WebRouteDefinition ReloadOrgSessionOnChangeRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, ReloadOrgSessionOnChange, null);

            /// <summary>
            /// Used by SessionLoginRoute above. Because this is const, its value is fixed at
            /// compile time, so declaration order does not matter. If it became static readonly,
            /// the definition above would be built first and would read null, since static field
            /// initialisers run in textual order.
            /// </summary>
            public const string SessionLogin = "login-async";

            /// <summary>
            /// Paired with the PUT SessionRefreshRoute, giving
            /// "api/sessions/refresh-session-async". Like the other segments here, it must stay
            /// const for the earlier definition to see it.
            /// </summary>
            public const string SessionRefresh = "refresh-session-async";

            /// <summary>
            /// Paired with the PUT SessionLogoutRoute, giving "api/sessions/logout-async".
            /// </summary>
            public const string SessionLogout = "logout-async";

            /// <summary>
            /// Paired with the POST SendForgotPasswordEmailRoute, giving
            /// "api/sessions/send-forgot-password-email-async".
            /// </summary>
            public const string SendForgotPasswordEmail = "send-forgot-password-email-async";

            /// <summary>
            /// This is the longest session segment; through ReloadOrgSessionOnChangeRoute it gives
            /// "api/sessions/reload-org-specific-session-parameters-async" with POST.
            /// </summary>
            public const string ReloadOrgSessionOnChange = "reload-org-specific-session-parameters-async";
            #endregion
        }
        #endregion

        #region External Service Routes

        /// <summary>
        /// From here on, most areas place each segment constant directly above the definition that
        /// uses it. All three definitions in this class use POST.
        /// </summary>
        public class ExternalRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName, "api/external-services", and the
            /// definitions below pass ControllerName.
            /// </summary>
            public const string ControllerName = "api/external-services";
            #endregion

            #region Group
            public const string GroupName = "api/external-services";
            #endregion

            #region Controller
            /// <summary>
            /// With ControllerName this becomes
            /// "api/external-services/get-server-environments-async".
            /// </summary>
            public const string GetServerEnvironmentCollection = "get-server-environments-async";
            /// <summary>
            /// Every definition in this file has the same shape: verb, prefix, segment, then null
            /// as the fourth argument. The declared type is WebRouteDefinition while the object
            /// created is WebApiRouteDefinition, so the latter must be assignable to the former for
            /// this to compile.
            /// </summary>
            public static readonly WebRouteDefinition GetServerEnvironmentCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetServerEnvironmentCollection, null);

            /// <summary>
            /// The member name and the path text use different words; only the string value reaches
            /// the server, so the two can diverge without effect on requests.
            /// </summary>
            public const string GetTalsaTixIdentityEnvironmentCollectionByUserId = "get-mixidentity-environments-by-userid-async";
            /// <summary>
            /// The same prefix and the POST verb are used, giving
            /// "api/external-services/get-mixidentity-environments-by-userid-async".
            /// </summary>
            public static readonly WebRouteDefinition GetTalsaTixIdentityEnvironmentCollectionByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTalsaTixIdentityEnvironmentCollectionByUserId, null);

            /// <summary>
            /// This is the organisation counterpart of the environment lookup above, keyed by user
            /// id in the same way.
            /// </summary>
            public const string GetTalsaTixIdentityOrgCollectionByUserId = "get-mixidentity-organisations-by-userid-async";
            /// <summary>
            /// This is one shared instance per process, created when ExternalRoutes is first
            /// touched and then read by every caller.
            /// </summary>
            public static readonly WebRouteDefinition GetTalsaTixIdentityOrgCollectionByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTalsaTixIdentityOrgCollectionByUserId, null);
            #endregion
        }
        #endregion

        #region Asset Services

        /// <summary>
        /// Reads and existence checks use POST, saves, deletes and the odometer update use PUT, and
        /// only the image URL route uses GET.
        /// </summary>
        public class AssetRoutes
        {
            #region Controller
            /// <summary>
            /// AssetDeviceRoutes also builds its definitions from this prefix, so changing it moves
            /// both the asset and the asset-device paths.
            /// </summary>
            public const string ControllerName = "api/assets";
            #endregion

            #region Group
            public const string GroupName = "api/assets";
            #endregion

            #region Controller
            /// <summary>
            /// Through GetAssetDetailByIdRoute this gives "api/assets/get-asset-detail-by-id-async"
            /// with POST. The id goes elsewhere in the request, not in the path.
            /// </summary>
            public const string GetAssetDetailById = "get-asset-detail-by-id-async";
            public static readonly WebRouteDefinition GetAssetDetailByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetDetailById, null);

            /// <summary>
            /// Saving goes through PUT, not POST, in SaveAssetRoute below.
            /// </summary>
            public const string SaveAsset = "save-asset-async";
            public static readonly WebRouteDefinition SaveAssetRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveAsset, null);

            /// <summary>
            /// Deletion is also a PUT, not an HTTP DELETE, with the path
            /// "api/assets/delete-asset-async".
            /// </summary>
            public const string DeleteAsset = "delete-asset-async";
            public static readonly WebRouteDefinition DeleteAssetRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeleteAsset, null);

            /// <summary>
            /// This is a collection read keyed by organisation id, and like the other reads here it
            /// uses POST.
            /// </summary>
            public const string GetAssetCollectionByOrgId = "get-asset-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetAssetCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetCollectionByOrgId, null);

            /// <summary>
            /// The site id list is not part of the path text; the segment is a fixed word sequence.
            /// </summary>
            public const string GetAssetCollectionBySiteIdList = "get-asset-collection-by-siteidlist-async";
            public static readonly WebRouteDefinition GetAssetCollectionBySiteIdListRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetCollectionBySiteIdList, null);

            /// <summary>
            /// This is a uniqueness check; it is a query and so follows the POST pattern of the
            /// other reads.
            /// </summary>
            public const string IsAssetRegNumberUniqueByOrgId = "is-asset-regnumber-unique-by-orgid-async";
            public static readonly WebRouteDefinition IsAssetRegNumberUniqueByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, IsAssetRegNumberUniqueByOrgId, null);

            /// <summary>
            /// Although it lives in the asset area, this segment names config groups; it still
            /// resolves under "api/assets/".
            /// </summary>
            public const string GetConfigGroupCollectionByOrgId = "get-configgroup-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetConfigGroupCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetConfigGroupCollectionByOrgId, null);

            /// <summary>
            /// Image upload uses PUT, like the other save operations in this file.
            /// </summary>
            public const string SaveAssetImage = "save-asset-image-async";
            public static readonly WebRouteDefinition SaveAssetImageRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveAssetImage, null);

            /// <summary>
            /// This returns an image through POST. Its sibling GetAssetImageUrlById below uses GET
            /// with values in the path instead.
            /// </summary>
            public const string GetAssetImageById = "get-asset-image-by-id-async";
            public static readonly WebRouteDefinition GetAssetImageByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetImageById, null);

            /// <summary>
            /// The four {name} tokens are literal text here. GetFullApiRoute copies them as is, so
            /// a caller has to replace orgId, assetId, width and height, for example with 1, 2, 64
            /// and 64, before the path is usable.
            /// </summary>
            public const string GetAssetImageUrlById = "get-asset-image-url-by-id-async/orgId/{orgId}/assetId/{assetId}/width/{width}/height/{height}";
            /// <summary>
            /// GET is used here because every input sits in the path template, leaving no request
            /// body.
            /// </summary>
            public static readonly WebRouteDefinition GetAssetImageUrlByIdAsyncRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetAssetImageUrlById, null);

            /// <summary>
            /// This is a lookup by VIN number; the number itself is not in the path.
            /// </summary>
            public const string GetAssetVinDetailsByVinNumber = "get-asset-vin-details-by-vinnumber-async";
            public static readonly WebRouteDefinition GetAssetVinDetailsByVinNumberRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetVinDetailsByVinNumber, null);

            /// <summary>
            /// The odometer update follows the PUT convention used for every save, update and
            /// delete definition in this file.
            /// </summary>
            public const string UpdateAssetOdometer = "update-asset-odometer-async";
            public static readonly WebRouteDefinition UpdateAssetOdometerRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, UpdateAssetOdometer, null);
            #endregion
        }
        #endregion

        #region Asset Device Routes

        /// <summary>
        /// There is no ControllerName here. Every definition passes AssetRoutes.ControllerName, so
        /// paths fall under "api/assets/" even though GroupName says "api/asset-devices". Reading
        /// that const does not trigger AssetRoutes' static initialiser.
        /// </summary>
        public class AssetDeviceRoutes
        {
            #region Group
            /// <summary>
            /// This label is the only place "api/asset-devices" appears; no path in this class is
            /// built from it.
            /// </summary>
            public const string GroupName = "api/asset-devices";
            #endregion

            #region Controller
            /// <summary>
            /// The resolved path is "api/assets/get-asset-device-detail-by-id-async", taken from
            /// the shared asset prefix.
            /// </summary>
            public const string GetAssetDeviceDetailById = "get-asset-device-detail-by-id-async";
            public static readonly WebRouteDefinition GetAssetDeviceDetailByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, AssetRoutes.ControllerName, GetAssetDeviceDetailById, null);

            /// <summary>
            /// This is a read of default threshold values for a device, following the POST read
            /// pattern.
            /// </summary>
            public const string GetAssetDeviceEventThresholdDefaultsById = "get-asset-device-event-threshold-defaults-by-id-async";
            public static readonly WebRouteDefinition GetAssetDeviceEventThresholdDefaultsByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, AssetRoutes.ControllerName, GetAssetDeviceEventThresholdDefaultsById, null);

            /// <summary>
            /// This lists available device types; the segment name has no id, and the verb is POST
            /// like the other reads.
            /// </summary>
            public const string GetAvailableAssetMobileDeviceTypeCollection = "get-available-asset-mobile-device-type-collection-async";
            public static readonly WebRouteDefinition GetAvailableAssetMobileDeviceTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, AssetRoutes.ControllerName, GetAvailableAssetMobileDeviceTypeCollection, null);

            /// <summary>
            /// The save uses PUT, under "api/assets/save-asset-device-detail-async".
            /// </summary>
            public const string SaveAssetDeviceDetail = "save-asset-device-detail-async";
            public static readonly WebRouteDefinition SaveAssetDeviceDetailRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, AssetRoutes.ControllerName, SaveAssetDeviceDetail, null);

            /// <summary>
            /// Add and update share one endpoint; the segment string, not the verb, distinguishes
            /// it from SaveAssetDeviceDetail.
            /// </summary>
            public const string AddOrUpdateMobileUnit = "add-update-mobile-unit-async";
            public static readonly WebRouteDefinition AddOrUpdateMobileUnitRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, AssetRoutes.ControllerName, AddOrUpdateMobileUnit, null);

            /// <summary>
            /// Deletion is a PUT, like every other delete definition here.
            /// </summary>
            public const string DeleteAssetDevice = "delete-asset-device-async";
            public static readonly WebRouteDefinition DeleteAssetDeviceRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, AssetRoutes.ControllerName, DeleteAssetDevice, null);

            /// <summary>
            /// This is a yes/no style check that uses POST like the other queries.
            /// </summary>
            public const string IsAssetDeviceCommissioned = "is-asset-device-commissioned-async";
            public static readonly WebRouteDefinition IsAssetDeviceCommissionedRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, AssetRoutes.ControllerName, IsAssetDeviceCommissioned, null);

            /// <summary>
            /// This lists commissioned assets and also resolves under the asset prefix, not an
            /// asset-device one.
            /// </summary>
            public const string GetCommissionedAssetCollection = "get-commissioned-asset-collection-async";
            public static readonly WebRouteDefinition GetCommissionedAssetCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, AssetRoutes.ControllerName, GetCommissionedAssetCollection, null);
            #endregion
        }
        #endregion

        #region Locations

        /// <summary>
        /// This area uses the same verb split as assets: POST for reads and coordinate or address
        /// lookups, and PUT for saves and deletes.
        /// </summary>
        public class LocationRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName; every definition below passes
            /// this prefix.
            /// </summary>
            public const string ControllerName = "api/locations";
            #endregion

            #region Group
            public const string GroupName = "api/locations";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/locations/get-location-by-id-async" with POST.
            /// </summary>
            public const string GetLocationById = "get-location-by-id-async";
            public static readonly WebRouteDefinition GetLocationByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationById, null);

            /// <summary>
            /// This reads location types for an organisation; it pairs with the PUT
            /// SaveLocationType below.
            /// </summary>
            public const string GetLocationTypeCollectionByOrgId = "get-location-type-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetLocationTypeCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationTypeCollectionByOrgId, null);

            /// <summary>
            /// It saves a location type rather than a location; the path differs from SaveLocation
            /// only in the "-type" word.
            /// </summary>
            public const string SaveLocationType = "save-location-type-async";
            public static readonly WebRouteDefinition SaveLocationTypeRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveLocationType, null);

            /// <summary>
            /// This is the full collection read; GetLocationSummaryCollectionByOrgId below is a
            /// separate endpoint with its own path.
            /// </summary>
            public const string GetLocationCollectionByOrgId = "get-location-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetLocationCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationCollectionByOrgId, null);

            /// <summary>
            /// This is a separate endpoint from GetLocationCollectionByOrgId; the two paths differ
            /// only by the word "summary".
            /// </summary>
            public const string GetLocationSummaryCollectionByOrgId = "get-location-summary-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetLocationSummaryCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationSummaryCollectionByOrgId, null);

            /// <summary>
            /// Saving uses PUT, giving "api/locations/save-location-async".
            /// </summary>
            public const string SaveLocation = "save-location-async";
            public static readonly WebRouteDefinition SaveLocationRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveLocation, null);

            /// <summary>
            /// Deletion is a PUT here too, not an HTTP DELETE.
            /// </summary>
            public const string DeleteLocation = "delete-location-async";
            public static readonly WebRouteDefinition DeleteLocationRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeleteLocation, null);

            /// <summary>
            /// This is the reverse of GetLocationCoordinatesByAddress below; both are POST, and
            /// neither carries coordinates or an address in the path.
            /// </summary>
            public const string GetAddressByLocationCoordinates = "get-address-by-location-coordinates-async";
            public static readonly WebRouteDefinition GetAddressByLocationCoordinatesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAddressByLocationCoordinates, null);

            /// <summary>
            /// This is the forward lookup from address to coordinates, under the same prefix and
            /// verb as its reverse.
            /// </summary>
            public const string GetLocationCoordinatesByAddress = "get-location-coordinates-by-address-async";
            public static readonly WebRouteDefinition GetLocationCoordinatesByAddressRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationCoordinatesByAddress, null);
            #endregion
        }
        #endregion

        #region Logbook

        /// <summary>
        /// This class only supplies the shared prefix. Cost and Fuel each declare a GroupName but
        /// build every definition from LogbookRoutes.ControllerName, so all their paths begin
        /// "api/logbook/".
        /// </summary>
        public class LogbookRoutes
        {
            #region Controller
            /// <summary>
            /// This is the one prefix used by both nested areas; changing it moves cost and fuel
            /// endpoints together.
            /// </summary>
            public const string ControllerName = "api/logbook";
            #endregion

            #region Cost
            /// <summary>
            /// Cost entries: POST reads, PUT save and delete, all under the logbook prefix.
            /// </summary>
            public class Cost
            {
                #region Controller
                /// <summary>
                /// This says "api/logbook/cost", but no path here includes "cost" as a separate
                /// segment; the definitions use "api/logbook".
                /// </summary>
                public const string GroupName = "api/logbook/cost";
                #endregion

                #region Controller
                /// <summary>
                /// This gives "api/logbook/get-cost-entry-by-id-async".
                /// </summary>
                public const string GetCostEntryById = "get-cost-entry-by-id-async";
                public static readonly WebRouteDefinition GetCostEntryByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, LogbookRoutes.ControllerName, GetCostEntryById, null);

                /// <summary>
                /// The member name is shorter than its value; the value names a date-range query,
                /// and that text is what gets sent.
                /// </summary>
                public const string GetCostEntries = "get-cost-entry-collection-by-daterange-async";
                public static readonly WebRouteDefinition GetCostEntriesRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, LogbookRoutes.ControllerName, GetCostEntries, null);

                /// <summary>
                /// The save uses PUT.
                /// </summary>
                public const string SaveCostEntry = "save-cost-entry-async";
                public static readonly WebRouteDefinition SaveCostEntryRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, LogbookRoutes.ControllerName, SaveCostEntry, null);

                /// <summary>
                /// Deletion uses PUT, under "api/logbook/delete-cost-entry-async".
                /// </summary>
                public const string DeleteCostEntry = "delete-cost-entry-async";
                public static readonly WebRouteDefinition DeleteCostEntryRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, LogbookRoutes.ControllerName, DeleteCostEntry, null);
                #endregion
            }
            #endregion

            #region Fuel
            /// <summary>
            /// Fuel entries follow the same layout as Cost: shared logbook prefix, POST reads, PUT
            /// writes.
            /// </summary>
            public class Fuel
            {
                #region Controller
                /// <summary>
                /// As with Cost, this group label is not part of any path built in this class.
                /// </summary>
                public const string GroupName = "api/logbook/fuel";
                #endregion

                #region Controller
                /// <summary>
                /// This gives "api/logbook/get-fuel-purchase-entry-by-id-async".
                /// </summary>
                public const string GetFuelPurchaseEntryById = "get-fuel-purchase-entry-by-id-async";
                public static readonly WebRouteDefinition GetFuelPurchaseEntryByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, LogbookRoutes.ControllerName, GetFuelPurchaseEntryById, null);

                /// <summary>
                /// The member name and value word the lookup differently; the value, which asks for
                /// the last entry by asset id, is what reaches the server.
                /// </summary>
                public const string GetLastFuelPurchaseEntryAssetIdById = "get-last-fuel-purchase-entry-by-assetid-async";
                public static readonly WebRouteDefinition GetLastFuelPurchaseEntryAssetIdByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, LogbookRoutes.ControllerName, GetLastFuelPurchaseEntryAssetIdById, null);

                /// <summary>
                /// This is a date-range collection read; the range is not in the path.
                /// </summary>
                public const string GetFuelPurchaseEntryCollectionByDateRange = "get-fuel-purchase-entry-collection-by-daterange-async";
                public static readonly WebRouteDefinition GetFuelPurchaseEntryCollectionByDateRangeRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, LogbookRoutes.ControllerName, GetFuelPurchaseEntryCollectionByDateRange, null);

                /// <summary>
                /// The save uses PUT.
                /// </summary>
                public const string SaveFuelPurchaseEntry = "save-fuel-purchase-entry-async";
                public static readonly WebRouteDefinition SaveFuelPurchaseEntryRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, LogbookRoutes.ControllerName, SaveFuelPurchaseEntry, null);

                /// <summary>
                /// Deletion uses PUT.
                /// </summary>
                public const string DeleteFuelPurchaseEntry = "delete-fuel-purchase-entry-async";
                public static readonly WebRouteDefinition DeleteFuelPurchaseEntryRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, LogbookRoutes.ControllerName, DeleteFuelPurchaseEntry, null);
                #endregion
            }
            #endregion
        }
        #endregion

        #region Dashboard

        /// <summary>
        /// Every definition here is POST. Driving events and trips each come as a collection, a
        /// details-by-id and an export endpoint.
        /// </summary>
        public class DashboardRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName; all definitions build from this
            /// prefix.
            /// </summary>
            public const string ControllerName = "api/dashboard";
            #endregion

            #region Group
            public const string GroupName = "api/dashboard";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/dashboard/get-driving-event-collection-async".
            /// </summary>
            public const string GetDrivingEventCollection = "get-driving-event-collection-async";
            public static readonly WebRouteDefinition GetDrivingEventCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetDrivingEventCollection, null);

            /// <summary>
            /// This is the details endpoint that goes with GetDrivingEventCollection.
            /// </summary>
            public const string GetDrivingEventDetailsCollectionById = "get-driving-event-details-collection-by-id-async";
            public static readonly WebRouteDefinition GetDrivingEventDetailsCollectionByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetDrivingEventDetailsCollectionById, null);

            /// <summary>
            /// This is the export variant of the driving event collection, a separate path from the
            /// plain collection.
            /// </summary>
            public const string GetDrivingEventExportCollection = "get-driving-event-export-collection-async";
            public static readonly WebRouteDefinition GetDrivingEventExportCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetDrivingEventExportCollection, null);

            /// <summary>
            /// This is the trip distance collection; its details and export endpoints follow.
            /// </summary>
            public const string GetTripDistanceCollection = "get-trip-distance-collection-async";
            public static readonly WebRouteDefinition GetTripDistanceCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripDistanceCollection, null);

            /// <summary>
            /// These are the details for one trip distance entry, keyed by id outside the path.
            /// </summary>
            public const string GetTripDistanceDetailsCollectionById = "get-trip-distance-details-collection-by-id-async";
            public static readonly WebRouteDefinition GetTripDistanceDetailsCollectionByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripDistanceDetailsCollectionById, null);

            /// <summary>
            /// This is the trip duration collection, the duration counterpart of the distance
            /// endpoints.
            /// </summary>
            public const string GetTripDurationCollection = "get-trip-duration-collection-async";
            public static readonly WebRouteDefinition GetTripDurationCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripDurationCollection, null);

            /// <summary>
            /// The member name reads "Tri" while the value spells "trip"; the value is what is
            /// sent.
            /// </summary>
            public const string GetTriDurationDetailsCollectionById = "get-trip-duration-details-collection-by-id-async";
            public static readonly WebRouteDefinition GetTriDurationDetailsCollectionByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTriDurationDetailsCollectionById, null);

            /// <summary>
            /// This is the export variant for trip distance.
            /// </summary>
            public const string GetTripDistanceExportCollection = "get-trip-distance-export-collection-async";
            public static readonly WebRouteDefinition GetTripDistanceExportCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripDistanceExportCollection, null);

            /// <summary>
            /// This is the export variant for trip duration.
            /// </summary>
            public const string GetTripDurationExportCollection = "get-trip-duration-export-collection-async";
            public static readonly WebRouteDefinition GetTripDurationExportCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripDurationExportCollection, null);
            #endregion
        }
        #endregion

        #region Calendar

        /// <summary>
        /// This is a single-endpoint area: one POST read under "api/calendar".
        /// </summary>
        public class CalendarRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName, but the calendar definition
            /// passes only ControllerName.
            /// </summary>
            public const string ControllerName = "api/calendar";
            #endregion

            #region Group
            public const string GroupName = "api/calendar";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/calendar/get-calendar-by-id-async".
            /// </summary>
            public const string GetCalendarById = "get-calendar-by-id-async";
            public static readonly WebRouteDefinition GetCalendarByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCalendarById, null);
            #endregion
        }
        #endregion

        #region Groups

        /// <summary>
        /// Only the prefix lives here. Orgs, Sites and Legacy each carry a distinct GroupName but
        /// build all their definitions from GroupRoutes.ControllerName, so their paths all begin
        /// "api/groups/".
        /// </summary>
        public class GroupRoutes
        {
            #region Controller
            /// <summary>
            /// This is the shared prefix for all three nested areas.
            /// </summary>
            public const string ControllerName = "api/groups";
            #endregion

            #region Organisations
            /// <summary>
            /// Organisation reads use POST, the save uses PUT, and the assistance numbers route
            /// uses GET.
            /// </summary>
            public class Orgs
            {
                /// <summary>
                /// It sits above this class's GroupName, but member order has no effect, since both
                /// are compile-time values.
                /// </summary>
                public const string GetOrganisationDetailById = "get-organisation-detail-by-id-async";
                public static readonly WebRouteDefinition GetOrganisationDetailByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetOrganisationDetailById, null);

                #region Group
                /// <summary>
                /// This is a label only; the organisation paths resolve to "api/groups/..." without
                /// "organisations" as a segment.
                /// </summary>
                public const string GroupName = "api/groups/organisations";
                #endregion

                #region Controller
                /// <summary>
                /// The id list goes outside the path; the segment is fixed text.
                /// </summary>
                public const string GetOrganisationCollectionByIdList = "get-organisation-collection-by-ids-async";
                public static readonly WebRouteDefinition GetOrganisationCollectionByIdListRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetOrganisationCollectionByIdList, null);

                /// <summary>
                /// This is an organisation lookup by user id, under the shared groups prefix.
                /// </summary>
                public const string GetOrganisationCollectionByUserId = "get-organisation-collection-by-userid-async";
                public static readonly WebRouteDefinition GetOrganisationCollectionByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetOrganisationCollectionByUserId, null);

                /// <summary>
                /// Saving an organisation uses PUT.
                /// </summary>
                public const string SaveOrganisation = "save-organisation-async";
                public static readonly WebRouteDefinition SaveOrganisationRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, GroupRoutes.ControllerName, SaveOrganisation, null);

                /// <summary>
                /// The member name ends in "Async" while most members here do not; only the value,
                /// which ends "-async", affects the path.
                /// </summary>
                public const string GetOrgClassificationCollectionByOrgIdAsync = "get-organisation-classification-collection-by-orgid-async";
                public static readonly WebRouteDefinition GetOrgClassificationCollectionByOrgIdAsyncRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetOrgClassificationCollectionByOrgIdAsync, null);

                /// <summary>
                /// This value has no "-async" suffix, unlike most segments; it is sent exactly as
                /// written, so adding the suffix would change the path.
                /// </summary>
                public const string GetMedicalAndRoadsideAssistNumbers = "get-medical-and-roadside-assist-numbers";
                /// <summary>
                /// This is one of the few GET definitions; the path has no placeholders, so nothing
                /// needs filling in.
                /// </summary>
                public static readonly WebRouteDefinition GetMedicalAndRoadsideAssistNumbersRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, GroupRoutes.ControllerName, GetMedicalAndRoadsideAssistNumbers, null);
                #endregion
            }
            #endregion

            #region Sites
            /// <summary>
            /// Site reads use POST and the save uses PUT, all under the shared groups prefix.
            /// </summary>
            public class Sites
            {
                #region Group
                /// <summary>
                /// This is a label only; no site path includes "sites" as its own segment.
                /// </summary>
                public const string GroupName = "api/groups/sites";
                #endregion

                /// <summary>
                /// This gives "api/groups/get-site-detail-by-id-async".
                /// </summary>
                public const string GetSiteDetailById = "get-site-detail-by-id-async";
                public static readonly WebRouteDefinition GetSiteDetailByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetSiteDetailById, null);

                #region Controller
                /// <summary>
                /// The id list goes outside the path, as with the organisation list read.
                /// </summary>
                public const string GetSiteCollectionByIdList = "get-site-collection-by-ids-async";
                public static readonly WebRouteDefinition GetSiteCollectionByIdListRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetSiteCollectionByIdList, null);

                /// <summary>
                /// This lists sites for one organisation.
                /// </summary>
                public const string GetSiteCollectionByOrgId = "get-site-collection-by-orgid-async";
                public static readonly WebRouteDefinition GetSiteCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetSiteCollectionByOrgId, null);

                /// <summary>
                /// Saving a site uses PUT.
                /// </summary>
                public const string SaveSite = "save-site-async";
                public static readonly WebRouteDefinition SaveSiteRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, GroupRoutes.ControllerName, SaveSite, null);
                #endregion
            }
            #endregion

            #region Legacy
            /// <summary>
            /// This holds a single combined organisation-and-site lookup.
            /// </summary>
            public class Legacy
            {
                #region Group
                /// <summary>
                /// This is a label only; the path built below is
                /// "api/groups/get-org-and-site-collection-by-userid-async".
                /// </summary>
                public const string GroupName = "api/groups/legacy";
                #endregion

                #region Controller
                /// <summary>
                /// The member name omits "By" but the value includes "by-userid"; the value is what
                /// is sent.
                /// </summary>
                public const string GetOrgAndSiteCollectionUserId = "get-org-and-site-collection-by-userid-async";
                public static readonly WebRouteDefinition GetOrgAndSiteCollectionUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, GroupRoutes.ControllerName, GetOrgAndSiteCollectionUserId, null);
                #endregion
            }
            #endregion
        }
        #endregion

        #region Avls

        /// <summary>
        /// There are two POST reads, one keyed by asset and one by driver.
        /// </summary>
        public class AvlRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName; both definitions build from this
            /// prefix.
            /// </summary>
            public const string ControllerName = "api/avls";
            #endregion

            #region Group
            public const string GroupName = "api/avls";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/avls/get-avl-collection-by-assetid-async".
            /// </summary>
            public const string GetAvlCollectionByAssetId = "get-avl-collection-by-assetid-async";
            public static readonly WebRouteDefinition GetAvlCollectionByAssetIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAvlCollectionByAssetId, null);

            /// <summary>
            /// This is the driver-keyed counterpart of the asset read above.
            /// </summary>
            public const string GetAvlCollectionByDriverId = "get-avl-collection-by-driverid-async";
            public static readonly WebRouteDefinition GetAvlCollectionByDriverIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAvlCollectionByDriverId, null);
            #endregion
        }
        #endregion

        #region Devices

        /// <summary>
        /// Registration uses POST while deregistration uses PUT, so the two are not symmetric in
        /// verb.
        /// </summary>
        public class DeviceRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/devices";
            #endregion

            #region Group
            public const string GroupName = "api/devices";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/devices/register-device-token-async" with POST.
            /// </summary>
            public const string RegisterDeviceToken = "register-device-token-async";
            public static readonly WebRouteDefinition RegisterDeviceTokenRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, RegisterDeviceToken, null);

            /// <summary>
            /// Deregistration uses PUT, following the convention for operations that remove data.
            /// </summary>
            public const string DeRegisterDeviceToken = "deregister-device-token-async";
            public static readonly WebRouteDefinition DeRegisterDeviceTokenRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeRegisterDeviceToken, null);
            #endregion
        }
        #endregion

        #region Drivers

        /// <summary>
        /// Reads use POST, the image URL uses GET with a path template, and the image save uses
        /// PUT.
        /// </summary>
        public class DriverRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/drivers";
            #endregion

            #region Group
            public const string GroupName = "api/drivers";
            #endregion

            #region Controller
            /// <summary>
            /// This lists drivers for an organisation.
            /// </summary>
            public const string GetDriverCollectionByOrgId = "get-driver-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetDriverCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetDriverCollectionByOrgId, null);

            /// <summary>
            /// This is a separate endpoint from GetDriverCollectionByOrgId; the paths differ only
            /// by the "site-" word.
            /// </summary>
            public const string GetSiteDriverCollectionByOrgId = "get-site-driver-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetSiteDriverCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSiteDriverCollectionByOrgId, null);

            /// <summary>
            /// This returns the image by POST; the URL variant below uses GET with values in the
            /// path.
            /// </summary>
            public const string GetDriverImageById = "get-driver-image-by-id-async";
            public static readonly WebRouteDefinition GetDriverImageByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetDriverImageById, null);

            /// <summary>
            /// The {orgId}, {driverId}, {width} and {height} tokens pass through GetFullApiRoute
            /// untouched and must be replaced by the caller before the request is sent.
            /// </summary>
            public const string GetDriverImageUrlById = "get-driver-image-url-by-id-async/orgId/{orgId}/driverId/{driverId}/width/{width}/height/{height}";
            /// <summary>
            /// GET is used because all inputs are in the templated path.
            /// </summary>
            public static readonly WebRouteDefinition GetDriverImageUrlByIdAsyncRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetDriverImageUrlById, null);

            /// <summary>
            /// Image upload uses PUT.
            /// </summary>
            public const string SaveDriverImage = "save-driver-image-async";
            public static readonly WebRouteDefinition SaveDriverImageRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveDriverImage, null);
            #endregion
        }
        #endregion

        #region Events

        /// <summary>
        /// This area has two POST reads under "api/events".
        /// </summary>
        public class EventRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/events";
            #endregion

            #region Group
            public const string GroupName = "api/events";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/events/get-event-collection-by-orgid-async".
            /// </summary>
            public const string GetEventCollectionByOrgId = "get-event-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetEventCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetEventCollectionByOrgId, null);

            /// <summary>
            /// This is keyed by trip info rather than an id; that data is not in the path.
            /// </summary>
            public const string GetEventItemCollectionByTripInfo = "get-event-item-collection-by-tripinfo-async";
            public static readonly WebRouteDefinition GetEventItemCollectionByTripInfoRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetEventItemCollectionByTripInfo, null);
            #endregion
        }
        #endregion

        #region Notifications

        /// <summary>
        /// Reads and the badge count use POST; rule saves, deletes and collection updates use PUT.
        /// </summary>
        public class NotificationRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/notifications";
            #endregion

            #region Group
            public const string GroupName = "api/notifications";
            #endregion

            #region Controller
            /// <summary>
            /// Saving a rule uses PUT.
            /// </summary>
            public const string SaveNotificationRule = "save-notification-rule-async";
            public static readonly WebRouteDefinition SaveNotificationRuleRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveNotificationRule, null);

            /// <summary>
            /// This lists rules per organisation; the variant below adds a user filter under its
            /// own path.
            /// </summary>
            public const string GetNotificationRuleCollectionByOrgId = "get-notification-rule-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetNotificationRuleCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetNotificationRuleCollectionByOrgId, null);

            /// <summary>
            /// This gives
            /// "api/notifications/get-notification-rule-collection-by-org-and-user-id-async".
            /// </summary>
            public const string GetNotificationRuleCollectionByOrgAndUserId = "get-notification-rule-collection-by-org-and-user-id-async";
            public static readonly WebRouteDefinition GetNotificationRuleCollectionByOrgAndUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetNotificationRuleCollectionByOrgAndUserId, null);

            /// <summary>
            /// This lists notifications, not rules, for one user.
            /// </summary>
            public const string GetNotificationCollectionByUserId = "get-notification-collection-by-userid-async";
            public static readonly WebRouteDefinition GetNotificationCollectionByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetNotificationCollectionByUserId, null);

            /// <summary>
            /// This is a separate on-demand endpoint with its own path, distinct from
            /// GetNotificationCollectionByUserId.
            /// </summary>
            public const string GetNotificationCollectionOnDemandByUserId = "get-notification-collection-on-demand-by-userid-async";
            public static readonly WebRouteDefinition GetNotificationCollectionOnDemandByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetNotificationCollectionOnDemandByUserId, null);

            /// <summary>
            /// It differs from the on-demand read only by the "debug-" prefix on its path.
            /// </summary>
            public const string DebugGetNotificationCollectionOnDemandByUserId = "debug-get-notification-collection-on-demand-by-userid-async";
            public static readonly WebRouteDefinition DebugGetNotificationCollectionOnDemandByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, DebugGetNotificationCollectionOnDemandByUserId, null);

            /// <summary>
            /// This reads the event items behind one notification.
            /// </summary>
            public const string GetNotificationEventItemCollectionById = "get-notification-event-item-collection-by-id-async";
            public static readonly WebRouteDefinition GetNotificationEventItemCollectionByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetNotificationEventItemCollectionById, null);

            /// <summary>
            /// Removing rules is a PUT on a collection endpoint, so one call can cover several
            /// rules.
            /// </summary>
            public const string DeleteNotificationRuleCollection = "delete-notification-rule-collection-async";
            public static readonly WebRouteDefinition DeleteNotificationRuleCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeleteNotificationRuleCollection, null);

            /// <summary>
            /// This is the notification counterpart of the rule collection delete, also PUT.
            /// </summary>
            public const string DeleteNotificationCollection = "delete-notification-collection-async";
            public static readonly WebRouteDefinition DeleteNotificationCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeleteNotificationCollection, null);

            /// <summary>
            /// The collection update uses PUT.
            /// </summary>
            public const string UpdateNotificationCollection = "update-notification-collection-async";
            public static readonly WebRouteDefinition UpdateNotificationCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, UpdateNotificationCollection, null);

            /// <summary>
            /// This returns a count, but it follows the POST pattern of the other reads.
            /// </summary>
            public const string GetNotificationBadgeCountByUserId = "get-notification-badge-count-by-userid-async";
            public static readonly WebRouteDefinition GetNotificationBadgeCountByUserIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetNotificationBadgeCountByUserId, null);
            #endregion
        }
        #endregion

        #region Positions

        /// <summary>
        /// This area has two POST reads under "api/positions".
        /// </summary>
        public class PositionRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/positions";
            #endregion

            #region Group
            public const string GroupName = "api/positions";
            #endregion

            #region Controller
            /// <summary>
            /// The path names both asset ids and driver ids; neither appears in the path itself.
            /// </summary>
            public const string GetLatestPositionCollectionByAssetAndDriverIds = "get-latest-position-collection-by-assetids-and-driverids-async";
            public static readonly WebRouteDefinition GetLatestPositionCollectionByAssetAndDriverIdsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLatestPositionCollectionByAssetAndDriverIds, null);

            /// <summary>
            /// This gives "api/positions/get-position-collection-by-tripid-async".
            /// </summary>
            public const string GetPositionCollectionByTripId = "get-position-collection-by-tripid-async";
            public static readonly WebRouteDefinition GetPositionCollectionByTripIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetPositionCollectionByTripId, null);
            #endregion
        }
        #endregion

        #region Trips

        /// <summary>
        /// Every read is POST and only UpdateTripParameters is PUT. One definition in this class
        /// comes before the constant it uses.
        /// </summary>
        public class TripRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/trips";
            #endregion

            #region Group
            public const string GroupName = "api/trips";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/trips/get-trip-collection-by-assetid-async".
            /// </summary>
            public const string GetTripCollectionByAssetId = "get-trip-collection-by-assetid-async";
            public static readonly WebRouteDefinition GetTripCollectionByAssetIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripCollectionByAssetId, null);

            /// <summary>
            /// This is the driver-keyed counterpart of the asset trip read.
            /// </summary>
            public const string GetTripCollectionByDriverId = "get-trip-collection-by-driverid-async";
            public static readonly WebRouteDefinition GetTripCollectionByDriverIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripCollectionByDriverId, null);

            /// <summary>
            /// This is keyed by trip info, like the event item read in EventRoutes.
            /// </summary>
            public const string GetSubTripCollectionByTripInfo = "get-sub-trip-collection-by-tripinfo-async";
            public static readonly WebRouteDefinition GetSubTripCollectionByTripInfoRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubTripCollectionByTripInfo, null);

            /// <summary>
            /// This combines trips and out-of-trip events for one asset.
            /// </summary>
            public const string GetTripAndOutOfTripEventCollectionByAssetId = "get-trip-and-outoftripevent-collection-by-assetid-async";
            public static readonly WebRouteDefinition GetTripAndOutOfTripEventCollectionByAssetIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripAndOutOfTripEventCollectionByAssetId, null);

            public const string GetTripAndOutOfTripEventCollectionByDriverId = "get-trip-and-outoftripevent-collection-by-driverId-async";
            public static readonly WebRouteDefinition GetTripAndOutOfTripEventCollectionByDriverIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetTripAndOutOfTripEventCollectionByDriverId, null);

            /// <summary>
            /// The member name says "Infor" while the value says "information"; the value is what
            /// is sent.
            /// </summary>
            public const string GetCombinedTripInforCollectionByAssetId = "get-combined-trip-information-collection-by-assetid-async";
            public static readonly WebRouteDefinition GetCombinedTripInforCollectionByAssetIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCombinedTripInforCollectionByAssetId, null);

            /// <summary>
            /// This definition is declared before the constant it reads. It still gets the right
            /// text because GetCombinedTripInforCollectionByDriverId is const; a static readonly
            /// field declared later would read null here. Its member name also says "Event" where
            /// the segment does not.
            /// </summary>
            public static readonly WebRouteDefinition GetCombinedTripInforEventCollectionByDriverIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCombinedTripInforCollectionByDriverId, null);

            /// <summary>
            /// This must stay const for the definition above to see its value.
            /// </summary>
            public const string GetCombinedTripInforCollectionByDriverId = "get-combined-trip-information-collection-by-driverId-async";

            /// <summary>
            /// This is the only PUT in the trips area.
            /// </summary>
            public const string UpdateTripParameters = "update-trip-parameters-async";
            public static readonly WebRouteDefinition UpdateTripParametersRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, UpdateTripParameters, null);
            #endregion
        }
        #endregion

        #region SystemUsers

        /// <summary>
        /// Reads, permission checks and authorisation queries use POST; saves, the picture save,
        /// the username update and deletion use PUT.
        /// </summary>
        public class SystemUserRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/system-users";
            #endregion

            #region Group
            public const string GroupName = "api/system-users";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/system-users/get-systemuser-collection-by-orgid-async".
            /// </summary>
            public const string GetSystemUserCollectionByOrgId = "get-systemuser-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetSystemUserCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSystemUserCollectionByOrgId, null);

            /// <summary>
            /// This reads one user by id.
            /// </summary>
            public const string GetSystemUserById = "get-systemuser-by-id-async";
            public static readonly WebRouteDefinition GetSystemUserByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSystemUserById, null);

            /// <summary>
            /// Saving a user uses PUT.
            /// </summary>
            public const string SaveSystemUser = "save-systemuser-async";
            public static readonly WebRouteDefinition SaveSystemUserRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveSystemUser, null);

            /// <summary>
            /// This returns the picture through POST, like the other reads.
            /// </summary>
            public const string GetSystemUserPictureById = "get-systemuser-picture-by-id-async";
            public static readonly WebRouteDefinition GetSystemUserPictureByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSystemUserPictureById, null);

            /// <summary>
            /// The picture upload uses PUT.
            /// </summary>
            public const string SaveSystemUserPicture = "save-systemuser-picture-async";
            public static readonly WebRouteDefinition SaveSystemUserPictureRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveSystemUserPicture, null);

            /// <summary>
            /// Deletion uses PUT.
            /// </summary>
            public const string DeleteSystemUser = "delete-systemuser-async";
            public static readonly WebRouteDefinition DeleteSystemUserRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeleteSystemUser, null);

            /// <summary>
            /// This reads only a status value, by id.
            /// </summary>
            public const string GetSystemUserStatusById = "get-systemuser-status-by-id-async";
            public static readonly WebRouteDefinition GetSystemUserStatusByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSystemUserStatusById, null);

            /// <summary>
            /// Renaming a user is an update, so it goes through PUT.
            /// </summary>
            public const string UpdateSystemUsernameById = "update-systemuser-username-by-id-async";
            public static readonly WebRouteDefinition UpdateSystemUsernameByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, UpdateSystemUsernameById, null);

            /// <summary>
            /// This lists permission types; the segment carries no id.
            /// </summary>
            public const string GetSystemUserPermissionTypeCollection = "get-systemuser-permission-type-collection-async";
            public static readonly WebRouteDefinition GetSystemUserPermissionTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSystemUserPermissionTypeCollection, null);

            /// <summary>
            /// This value starts with "post-" and has no "-async" suffix. It is sent exactly as
            /// written, so normalising it would change the path.
            /// </summary>
            public const string AuthorizeByGroupIds = "post-authorize-by-groupids";
            public static readonly WebRouteDefinition AuthorizeByGroupIdsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, AuthorizeByGroupIds, null);

            /// <summary>
            /// This value also has no "-async" suffix, and although it starts with "get-", its
            /// definition uses POST.
            /// </summary>
            public const string GetAuthorizationByGroupIdCollection = "get-authorization-by-group-id-collection";
            public static readonly WebRouteDefinition GetAuthorizationByGroupIdCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAuthorizationByGroupIdCollection, null);

            /// <summary>
            /// This is a permission check that returns an answer; it uses POST like the other
            /// queries.
            /// </summary>
            public const string HasAuthorizedPermissionType = "user-has-authorized-permission-type-async";
            public static readonly WebRouteDefinition HasAuthorizedPermissionTypeRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, HasAuthorizedPermissionType, null);

            /// <summary>
            /// This lists sites the user is authorised for under one permission type.
            /// </summary>
            public const string GetAuthorizedSiteCollectionByPermissionType = "get-authorized-site-collection-by-permission-type-async";
            public static readonly WebRouteDefinition GetAuthorizedSiteCollectionByPermissionTypeRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAuthorizedSiteCollectionByPermissionType, null);
            #endregion
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Every definition here uses GET with no path placeholders, so these endpoints take no
        /// path-borne input.
        /// </summary>
        public class UtilityRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/tools-and-utilities";
            #endregion

            #region Group
            public const string GroupName = "api/tools-and-utilities";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/tools-and-utilities/get-conversion-unit-details-async".
            /// </summary>
            public const string GetConversionUnitDetails = "get-conversion-unit-details-async";
            public static readonly WebRouteDefinition GetConversionUnitDetailsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetConversionUnitDetails, null);

            /// <summary>
            /// This is a conversion endpoint with no inputs in its path text.
            /// </summary>
            public const string GetConvertedVolume = "get-converted-volume-async";
            public static readonly WebRouteDefinition GetConvertedVolumeRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetConvertedVolume, null);

            /// <summary>
            /// This reads server settings.
            /// </summary>
            public const string GetServerSettings = "get-server-settings-async";
            public static readonly WebRouteDefinition GetServerSettingsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetServerSettings, null);

            /// <summary>
            /// This reads app settings, a separate path from the server settings read.
            /// </summary>
            public const string GetAppSettings = "get-app-settings-async";
            public static readonly WebRouteDefinition GetAppSettingsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetAppSettings, null);

            /// <summary>
            /// This reads the server version.
            /// </summary>
            public const string GetServerVersion = "get-server-version-async";
            public static readonly WebRouteDefinition GetServerVersionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, GetServerVersion, null);

            /// <summary>
            /// The plain ping differs from PingLocalServer only by the "local-" word in its path.
            /// </summary>
            public const string PingServer = "ping-server-async";
            public static readonly WebRouteDefinition PingServerRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, PingServer, null);

            /// <summary>
            /// This is the local ping variant.
            /// </summary>
            public const string PingLocalServer = "ping-local-server-async";
            public static readonly WebRouteDefinition PingLocalServerRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, PingLocalServer, null);

            /// <summary>
            /// Cache invalidation also uses GET, like every other definition in this class.
            /// </summary>
            public const string InvalidateCache = "invalidate-cache-async";
            public static readonly WebRouteDefinition InvalidateCacheRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Get, ControllerName, InvalidateCache, null);
            #endregion
        }
        #endregion

        #region Selections

        /// <summary>
        /// Every definition here uses POST; each returns a list of selectable values such as
        /// countries, types, units or colours.
        /// </summary>
        public class SelectionsRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/selections-and-options";
            #endregion

            #region Group
            public const string GroupName = "api/selections-and-options";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/selections-and-options/get-country-collection-async".
            /// </summary>
            public const string GetCountryCollection = "get-country-collection-async";
            public static readonly WebRouteDefinition GetCountryCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCountryCollection, null);

            /// <summary>
            /// The value writes "assettype" as one word.
            /// </summary>
            public const string GetAssetTypeCollection = "get-assettype-collection-async";
            public static readonly WebRouteDefinition GetAssetTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetTypeCollection, null);

            /// <summary>
            /// The value writes "fueltype" as one word.
            /// </summary>
            public const string GetFuelTypeCollection = "get-fueltype-collection-async";
            public static readonly WebRouteDefinition GetFuelTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetFuelTypeCollection, null);

            /// <summary>
            /// This single endpoint returns icons and colours together.
            /// </summary>
            public const string GetAssetIconAndColorCollection = "get-asset-icon-and-color-collection-async";
            public static readonly WebRouteDefinition GetAssetIconAndColorCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAssetIconAndColorCollection, null);

            /// <summary>
            /// This lists measurement unit types.
            /// </summary>
            public const string GetMeasurementUnitTypeCollection = "get-measurement-unit-type-collection-async";
            public static readonly WebRouteDefinition GetMeasurementUnitTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetMeasurementUnitTypeCollection, null);

            /// <summary>
            /// This lists consumption unit types, a separate path from measurement units.
            /// </summary>
            public const string GetConsumptionUnitTypeCollection = "get-consumption-unit-type-collection-async";
            public static readonly WebRouteDefinition GetConsumptionUnitTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetConsumptionUnitTypeCollection, null);

            /// <summary>
            /// This lists country display formats.
            /// </summary>
            public const string GetCountryDisplayFormatCollection = "get-country-display-format-collection-async";
            public static readonly WebRouteDefinition GetCountryDisplayFormatCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCountryDisplayFormatCollection, null);

            /// <summary>
            /// This lists country languages.
            /// </summary>
            public const string GetCountryLanguageCollection = "get-country-language-collection-async";
            public static readonly WebRouteDefinition GetCountryLanguageCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCountryLanguageCollection, null);

            /// <summary>
            /// This lists country time zones.
            /// </summary>
            public const string GetCountryTimeZoneCollection = "get-country-time-zone-collection-async";
            public static readonly WebRouteDefinition GetCountryTimeZoneCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCountryTimeZoneCollection, null);

            /// <summary>
            /// This lists location shape types.
            /// </summary>
            public const string GetLocationShapeTypeCollection = "get-location-shape-type-collection-async";
            public static readonly WebRouteDefinition GetLocationShapeTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationShapeTypeCollection, null);

            /// <summary>
            /// The value uses the spelling "colour".
            /// </summary>
            public const string GetLocationColourCollection = "get-location-colour-collection-async";
            public static readonly WebRouteDefinition GetLocationColourCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetLocationColourCollection, null);

            /// <summary>
            /// This lists cost types.
            /// </summary>
            public const string GetCostTypeCollection = "get-cost-type-collection-async";
            public static readonly WebRouteDefinition GetCostTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCostTypeCollection, null);

            /// <summary>
            /// This lists currency types.
            /// </summary>
            public const string GetCurrencyTypeCollection = "get-currency-type-collection-async";
            public static readonly WebRouteDefinition GetCurrencyTypeCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCurrencyTypeCollection, null);

            /// <summary>
            /// The value says "setting" in the singular, while the member name uses "Settings"; the
            /// value is what is sent.
            /// </summary>
            public const string GetAllRegionalSettingsSelections = "get-all-regional-setting-selections-async";
            public static readonly WebRouteDefinition GetAllRegionalSettingsSelectionsRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetAllRegionalSettingsSelections, null);
            #endregion
        }
        #endregion

        #region Subscriptions

        /// <summary>
        /// Every definition here uses POST, whether it returns a summary, a collection or a yes/no
        /// answer.
        /// </summary>
        public class SubscriptionRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/subscriptions";
            #endregion

            #region Group
            public const string GroupName = "api/subscriptions";
            #endregion

            #region Controller
            /// <summary>
            /// This gives "api/subscriptions/get-subscription-summary-by-orgid-async".
            /// </summary>
            public const string GetSubscriptionSummaryByOrgId = "get-subscription-summary-by-orgid-async";
            public static readonly WebRouteDefinition GetSubscriptionSummaryByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionSummaryByOrgId, null);

            #region Subscriptions

            /// <summary>
            /// This reads one statement's details by id.
            /// </summary>
            public const string GetSubscriptionStatementDetailById = "get-subscription-statement-detail-by-id-async";
            public static readonly WebRouteDefinition GetSubscriptionStatementDetailByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionStatementDetailById, null);
            #endregion

            #region Subscription Items (List of Items in Subscriptions)

            /// <summary>
            /// This lists subscription items for an organisation.
            /// </summary>
            public const string GetSubscriptionDetailCollectionByOrgId = "get-subscription-detail-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetSubscriptionDetailCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionDetailCollectionByOrgId, null);
            #endregion

            #region Subscription Statements

            /// <summary>
            /// This lists statements for an organisation.
            /// </summary>
            public const string GetSubscriptionStatementCollectionByOrgId = "get-subscription-statement-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetSubscriptionStatementCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionStatementCollectionByOrgId, null);
            #endregion

            #region Subscription Queries

            /// <summary>
            /// This checks for subscriptions in any state.
            /// </summary>
            public const string HasSubscriptionsForAnyStateByOrgId = "has-subscriptions-for-any-state-by-orgid-async";
            public static readonly WebRouteDefinition HasSubscriptionsForAnyStateByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, HasSubscriptionsForAnyStateByOrgId, null);

            /// <summary>
            /// Unlike the any-state check above, the state is part of the query, though not part of
            /// the path.
            /// </summary>
            public const string HasAnySubscriptionByOrgIdAndState = "has-any-subscription-by-orgid-and-state-async";
            public static readonly WebRouteDefinition HasAnySubscriptionByOrgIdAndStateRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, HasAnySubscriptionByOrgIdAndState, null);

            /// <summary>
            /// This summarises entity states per organisation.
            /// </summary>
            public const string GetSubscriptionEntityStateSummaryCollectionByOrgId = "get-subscription-entity-state-summary-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetSubscriptionEntityStateSummaryCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionEntityStateSummaryCollectionByOrgId, null);
            #endregion

            #region Subscription Entity Management

            #region Entity (Billing Items e.g. Mobile Devices)

            /// <summary>
            /// This lists entity statuses per organisation.
            /// </summary>
            public const string GetSubscriptionEntityStatusCollectionByOrgId = "get-subscription-entity-status-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetSubscriptionEntityStatusCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionEntityStatusCollectionByOrgId, null);

            /// <summary>
            /// This is filtered by date rather than by organisation in its path wording.
            /// </summary>
            public const string GetCommissionedSubscriptionEntityCollectionByDate = "get-commissioned-subscription-entity-collection-by-date-async";
            public static readonly WebRouteDefinition GetCommissionedSubscriptionEntityCollectionByDateRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetCommissionedSubscriptionEntityCollectionByDate, null);

            /// <summary>
            /// This looks up IMEI values for an id list.
            /// </summary>
            public const string GetSubscriptionImeiCollectionByIdList = "get-subscription-imei-collection-by-idlist-async";
            public static readonly WebRouteDefinition GetSubscriptionImeiCollectionByIdListRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionImeiCollectionByIdList, null);

            /// <summary>
            /// This is a separate path from GetSubscriptionImeiCollectionByIdList; the value adds
            /// "asset-detail".
            /// </summary>
            public const string GetSubscriptionImeiAssetDetailCollectionByIdList = "get-subscription-imei-asset-detail-collection-by-idlist-async";
            public static readonly WebRouteDefinition GetSubscriptionImeiAssetDetailCollectionByIdListRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetSubscriptionImeiAssetDetailCollectionByIdList, null);
            #endregion

            #region Payment Profile (Holds default plan settings and Billing Items)

            /// <summary>
            /// This reads the payment profile for one organisation.
            /// </summary>
            public const string GetPaymentProfileByOrgId = "get-payment-profile-by-orgid-async";
            public static readonly WebRouteDefinition GetPaymentProfileByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetPaymentProfileByOrgId, null);
            #endregion
            #endregion
            #endregion

            #region Status

            /// <summary>
            /// This is a validity check that uses POST like the other subscription queries.
            /// </summary>
            public const string HasValidSubscriptionByOrgId = "has-valid-subscription-by-orgid-async";
            public static readonly WebRouteDefinition HasValidSubscriptionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, HasValidSubscriptionByOrgId, null);
            #endregion
        }
        #endregion

        #region Reminders

        /// <summary>
        /// Reads use POST; saves of reminders, classifications and recipient lists, and deletion,
        /// use PUT.
        /// </summary>
        public class ReminderRoutes
        {
            #region Controller
            /// <summary>
            /// Here GroupName has the same text as ControllerName.
            /// </summary>
            public const string ControllerName = "api/reminders";
            #endregion

            #region Group
            public const string GroupName = "api/reminders";
            #endregion

            #region Controller
            /// <summary>
            /// This is keyed by organisation id and category; neither is part of the path text.
            /// </summary>
            public const string GetReminderClassificationCollectionByOrgIdAndCategory = "get-reminder-classification-collection-by-orgid-and-category-async";
            public static readonly WebRouteDefinition GetReminderClassificationCollectionByOrgIdAndCategoryRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetReminderClassificationCollectionByOrgIdAndCategory, null);

            /// <summary>
            /// This gives "api/reminders/get-reminder-collection-by-orgid-async".
            /// </summary>
            public const string GetReminderCollectionByOrgId = "get-reminder-collection-by-orgid-async";
            public static readonly WebRouteDefinition GetReminderCollectionByOrgIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetReminderCollectionByOrgId, null);

            /// <summary>
            /// This reads one reminder's details by id.
            /// </summary>
            public const string GetReminderDetailsById = "get-reminder-details-by-id-async";
            public static readonly WebRouteDefinition GetReminderDetailsByIdRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Post, ControllerName, GetReminderDetailsById, null);

            /// <summary>
            /// Saving a reminder uses PUT.
            /// </summary>
            public const string SaveReminder = "save-reminder-async";
            public static readonly WebRouteDefinition SaveReminderRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveReminder, null);

            /// <summary>
            /// Saving a classification uses its own PUT endpoint, separate from SaveReminder.
            /// </summary>
            public const string SaveReminderClassification = "save-reminder-classification-async";
            public static readonly WebRouteDefinition SaveReminderClassificationRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveReminderClassification, null);

            /// <summary>
            /// The recipient list is saved through its own PUT endpoint rather than as part of
            /// SaveReminder.
            /// </summary>
            public const string SaveReminderRecipientCollection = "save-reminder-recipient-collection-async";
            public static readonly WebRouteDefinition SaveReminderRecipientCollectionRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, SaveReminderRecipientCollection, null);

            /// <summary>
            /// Deletion uses PUT.
            /// </summary>
            public const string DeleteReminder = "delete-reminder-async";
            public static readonly WebRouteDefinition DeleteReminderRoute = new WebApiRouteDefinition(CoreEnums.HttpMethodName.Put, ControllerName, DeleteReminder, null);
            #endregion
        }
        #endregion
    }
}

/*
 * Defines the mobile web API's route table as nested classes, one per resource area. Each class
 * pairs string constants for a path prefix and for route segments with prebuilt WebRouteDefinition
 * values. Every definition is created once, during that class's static initialisation, from four
 * arguments: an HTTP method from CoreEnums.HttpMethodName, a prefix constant, one of the segment
 * constants, and null. The segment strings are const, so the literal is copied into any code
 * compiled against them, while the definitions are shared static readonly instances read at run
 * time. The only method hands prefix-and-segment joining to FleetWebApiRoutes, and no class here
 * holds mutable state.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Routes
{
    /// <summary>
    /// Only a container. It has no instance members, so callers reach everything through its nested
    /// classes and the static GetFullApiRoute.
    /// </summary>
    public class CyroNexWebApiRoutes
    {
        /// <summary>
        /// Returns exactly what FleetWebApiRoutes.GetFullApiRoute gives for the same two strings.
        /// Separators, slashes and null or empty arguments are therefore handled there, not here.
        /// Pass a prefix and a segment from the same nested class, for example
        /// AssetRoutes.ControllerName with AssetRoutes.GetAssetDetailById, so that the pair names
        /// one endpoint.
        /// </summary>
        static public string GetFullApiRoute(string controllerName, string routeName)
        {
            return FleetWebApiRoutes.GetFullApiRoute(controllerName, routeName);
        }

        /// <summary>
        /// Route set for the external-services area, with one segment and one definition.
        /// ControllerName and GroupName hold the same literal, and the definition is built from
        /// GroupName.
        /// </summary>
        public class ExternalRoutes
        {
            /// <summary>
            /// Because this and the other strings are const, C# copies their values into every
            /// caller at compile time. Changing one here reaches only code that is rebuilt against
            /// the new value. Being const also lets them appear where a compile-time constant is
            /// required, such as attribute arguments.
            /// </summary>
            public const string ControllerName = "api/external-services";
            public const string GroupName = "api/external-services";

            /// <summary>
            /// Segments throughout the file are kebab-case, carry no leading slash and mostly end
            /// in "-async". They are relative to a prefix rather than complete paths.
            /// </summary>
            public const string GetServerEnvironmentCollection = "get-server-environments-async";

            /// <summary>
            /// Created once, during static initialisation of ExternalRoutes, and shared by every
            /// reader. The field is typed as WebRouteDefinition, so callers see only that type's
            /// members although the object is a WebApiRouteDefinition. Every definition in this
            /// file passes null as its fourth constructor argument.
            /// </summary>
            public static readonly WebRouteDefinition GetServerEnvironmentCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetServerEnvironmentCollection,
                null);
        }


        /// <summary>
        /// Asset endpoints. Four of the five definitions use Post. The image-URL route is the
        /// exception: it uses Get and carries its inputs as path placeholders.
        /// </summary>
        public class AssetRoutes
        {
            public const string ControllerName = "api/assets";
            public const string GroupName = "api/assets";

            /// <summary>
            /// Each segment below is referenced by exactly one definition in this class, matched by
            /// name plus the Route suffix.
            /// </summary>
            public const string GetAssetDetailById = "get-asset-detail-by-id-async";
            public const string GetAssetCollectionByOrgId = "get-asset-collection-by-orgid-async";

            public const string GetAssetImageById = "get-asset-image-by-id-async";
            /// <summary>
            /// The brace-wrapped names follow the usual route-template placeholder form, with one
            /// value per segment. Filled with orgId 12, assetId 7, width 100 and height 80, the
            /// text reads "get-asset-image-url-by-id-async/orgId/12/assetId/7/width/100/height/80".
            /// The definition below stores the template as written, braces included.
            /// </summary>
            public const string GetAssetImageUrlById = "get-asset-image-url-by-id-async/orgId/{orgId}/assetId/{assetId}/width/{width}/height/{height}";

            public const string GetCommissionedAssetCollection = "get-commissioned-asset-collection-async";


            public static readonly WebRouteDefinition GetAssetDetailByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAssetDetailById,
                null);

            public static readonly WebRouteDefinition GetAssetCollectionByOrgIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAssetCollectionByOrgId,
                null);

            public static readonly WebRouteDefinition GetAssetImageByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAssetImageById,
                null);

            /// <summary>
            /// Only Get definition in AssetRoutes. All four inputs are named in its path template.
            /// Its field name adds "Async" before "Route", unlike the constant it is built from.
            /// </summary>
            public static readonly WebRouteDefinition GetAssetImageUrlByIdAsyncRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                GetAssetImageUrlById,
                null);

            /// <summary>
            /// Post definition built from the commissioned-asset segment, under the "api/assets"
            /// prefix.
            /// </summary>
            public static readonly WebRouteDefinition GetCommissionedAssetCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCommissionedAssetCollection,
                null);


        }


        /// <summary>
        /// AVL lookups, keyed either by asset or by driver. Both definitions use Post and the
        /// "api/avls" prefix.
        /// </summary>
        public class AvlRoutes
        {
            public const string ControllerName = "api/avls";
            public const string GroupName = "api/avls";

            /// <summary>
            /// The two segments differ only in the final key word. Copy the literal exactly when
            /// matching, because nothing here checks that a segment exists.
            /// </summary>
            public const string GetAvlCollectionByAssetId = "get-avl-collection-by-assetid-async";
            public const string GetAvlCollectionByDriverId = "get-avl-collection-by-driverid-async";

            public static readonly WebRouteDefinition GetAvlCollectionByAssetIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAvlCollectionByAssetId,
                null);

            public static readonly WebRouteDefinition GetAvlCollectionByDriverIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAvlCollectionByDriverId,
                null);
        }


        /// <summary>
        /// Driver endpoints: scoring, ranking, trend and event data, assets linked to a driver, and
        /// driver images. All definitions use Post except the image save, which uses Put.
        /// </summary>
        public class DriverRoutes
        {
            public const string ControllerName = "api/drivers";
            public const string GroupName = "api/drivers";

            /// <summary>
            /// Score-band segment, listed apart from the other score segments below but used the
            /// same way.
            /// </summary>
            public const string GetScoreBands = "get-score-bands-async";

            public const string GetDashboardScore = "get-dashboard-score-async";
            public const string GetDriverRank = "get-driver-rank-async";
            public const string GetDriverScore = "get-driver-score-async";
            public const string GetTrendAnalysisMobile = "get-trend-analysis-mobile-async";
            public const string GetEventCountCollections = "get-event-count-collections-async";
            public const string GetDriverEventDataCollection = "get-driver-event-data-collection-async";
            
            /// <summary>
            /// Assets looked up by driver sit under the "api/drivers" prefix. The reverse lookup,
            /// drivers by organisation, is in this class too, while assets by organisation are in
            /// AssetRoutes.
            /// </summary>
            public const string GetAssetCollectionByDriverId = "get-asset-collection-by-driverid-async";
            
            /// <summary>
            /// Same placeholder form as the asset image URL, with driverId in place of assetId. For
            /// orgId 3, driverId 42, width 64 and height 64 the filled text is
            /// "get-driver-image-url-by-id-async/orgId/3/driverId/42/width/64/height/64". No
            /// WebRouteDefinition in this class is built from this constant, so only code that
            /// reads the string uses it.
            /// </summary>
            public const string GetDriverImageUrlById = "get-driver-image-url-by-id-async/orgId/{orgId}/driverId/{driverId}/width/{width}/height/{height}";

            public const string GetDriverCollectionByOrgId = "get-driver-collection-by-orgid-async";

            public const string GetDriverImageById = "get-driver-image-by-id-async";

            public const string SaveDriverImage = "save-driver-image-async";

            /// <summary>
            /// Pattern for every definition that follows in DriverRoutes: Post, the "api/drivers"
            /// prefix, and the matching segment constant.
            /// </summary>
            public static readonly WebRouteDefinition GetScoreBandsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetScoreBands,
                null);


            public static readonly WebRouteDefinition GetDashboardScoreRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetDashboardScore,
                null);

            public static readonly WebRouteDefinition GetDriverRankRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetDriverRank,
                null);

            public static readonly WebRouteDefinition GetDriverScoreRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetDriverScore,
                null);

            public static readonly WebRouteDefinition GetTrendAnalysisMobileRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetTrendAnalysisMobile,
                null);

            public static readonly WebRouteDefinition GetEventCountCollectionsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetEventCountCollections,
                null);

            public static readonly WebRouteDefinition GetDriverEventDataCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetDriverEventDataCollection,
                null);


            public static readonly WebRouteDefinition GetAssetCollectionByDriverIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAssetCollectionByDriverId,
                null);


            public static readonly WebRouteDefinition GetDriverCollectionByOrgIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetDriverCollectionByOrgId,
                null);

            public static readonly WebRouteDefinition GetDriverImageByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetDriverImageById,
                null);

            /// <summary>
            /// Only Put definition in DriverRoutes. A caller that picks the method from the
            /// definition gets Put here, not Post.
            /// </summary>
            public static readonly WebRouteDefinition SaveDriverImageRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                SaveDriverImage,
                null);
        }


        /// <summary>
        /// Event lookups, one by organisation and one by trip information. Both use Post under
        /// "api/events".
        /// </summary>
        public class EventRoutes
        {
            public const string ControllerName = "api/events";
            public const string GroupName = "api/events";

            public const string GetEventCollectionByOrgId = "get-event-collection-by-orgid-async";

            /// <summary>
            /// The segment spells "tripinfo" as one word. TripRoutes uses the same form for its
            /// sub-trip segment.
            /// </summary>
            public const string GetEventItemCollectionByTripInfo = "get-event-item-collection-by-tripinfo-async";

            public static readonly WebRouteDefinition GetEventCollectionByOrgIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetEventCollectionByOrgId,
                null);

            public static readonly WebRouteDefinition GetEventItemCollectionByTripInfoRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetEventItemCollectionByTripInfo,
                null);
        }


        /// <summary>
        /// Has no GroupName of its own, only ControllerName. Orgs, Sites and Legacy each declare
        /// their own GroupName with a deeper path.
        /// </summary>
        public class GroupRoutes
        {
            public const string ControllerName = "api/groups";

            /// <summary>
            /// Organisation lookups by id, by id list and by user id, plus classification data by
            /// organisation id. All use Post.
            /// </summary>
            public class Orgs
            {
                public const string GetOrganisationDetailById = "get-organisation-detail-by-id-async";
                /// <summary>
                /// Holds "api/groups/organisations". None of the definitions in Orgs reads this
                /// field, so changing it affects only code that reads Orgs.GroupName directly.
                /// </summary>
                public const string GroupName = "api/groups/organisations";

                public const string GetOrganisationCollectionByIdList = "get-organisation-collection-by-ids-async";
                public const string GetOrganisationCollectionByUserId = "get-organisation-collection-by-userid-async";
                public const string GetOrgClassificationCollectionByOrgIdAsync = "get-organisation-classification-collection-by-orgid-async";

                /// <summary>
                /// Orgs declares no ControllerName, so C# resolves the name to the enclosing
                /// GroupRoutes.ControllerName. The second argument is therefore "api/groups", and
                /// the same holds for every definition in Orgs, Sites and Legacy.
                /// </summary>
                public static readonly WebRouteDefinition GetOrganisationDetailByIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetOrganisationDetailById,
                    null);

                public static readonly WebRouteDefinition GetOrganisationCollectionByIdListRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetOrganisationCollectionByIdList,
                    null);

                public static readonly WebRouteDefinition GetOrganisationCollectionByUserIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetOrganisationCollectionByUserId,
                    null);

                public static readonly WebRouteDefinition GetOrgClassificationCollectionByOrgIdAsyncRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetOrgClassificationCollectionByOrgIdAsync,
                    null);
            }

            /// <summary>
            /// Site lookups, one by id and one by organisation id. Both use Post.
            /// </summary>
            public class Sites
            {
                public const string GetSiteDetailById = "get-site-detail-by-id-async";
                public const string GroupName = "api/groups/sites";

                public const string GetSiteCollectionByOrgId = "get-site-collection-by-orgid-async";

                /// <summary>
                /// Like the Orgs definitions, this passes the inherited "api/groups" prefix. The
                /// "api/groups/sites" value above is not read here.
                /// </summary>
                public static readonly WebRouteDefinition GetSiteDetailByIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetSiteDetailById,
                    null);

                public static readonly WebRouteDefinition GetSiteCollectionByOrgIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetSiteCollectionByOrgId,
                    null);
            }

            /// <summary>
            /// A single route that returns organisations and sites together for a user. Its
            /// GroupName holds "api/groups/legacy".
            /// </summary>
            public class Legacy
            {
                public const string GroupName = "api/groups/legacy";

                public const string GetOrgAndSiteCollectionUserId = "get-org-and-site-collection-by-userid-async";

                /// <summary>
                /// Built from GroupRoutes.ControllerName through name lookup, with Post as the
                /// method. The field name drops "By", but the segment it uses keeps "by-userid".
                /// </summary>
                public static readonly WebRouteDefinition GetOrgAndSiteCollectionUserIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetOrgAndSiteCollectionUserId,
                    null);
            }
        }

        /// <summary>
        /// Holds constants only and builds no WebRouteDefinition. Anything that needs the index or
        /// health path must use these strings directly.
        /// </summary>
        public class HomeRoutes
        {
            public const string ControllerName = "api/home";
            public const string GroupName = "api/home";

            /// <summary>
            /// Unlike every other segment in the file, Index starts with a slash. Health is a
            /// single capitalised word rather than kebab-case.
            /// </summary>
            public const string Index = "/";
            public const string Health = "Health";
        }


        /// <summary>
        /// Location CRUD plus conversion both ways between coordinates and addresses. Reads and
        /// lookups use Post; saving and deleting use Put.
        /// </summary>
        public class LocationRoutes
        {
            public const string ControllerName = "api/locations";
            public const string GroupName = "api/locations";

            public const string GetLocationById = "get-location-by-id-async";
            public const string GetLocationCollectionByOrgId = "get-location-collection-by-orgid-async";
            
            public const string SaveLocation = "save-location-async";
            public const string DeleteLocation = "delete-location-async";

            /// <summary>
            /// The two conversion segments mirror each other: coordinates to address, and address
            /// to coordinates.
            /// </summary>
            public const string GetAddressByLocationCoordinates = "get-address-by-location-coordinates-async";
            public const string GetLocationCoordinatesByAddress = "get-location-coordinates-by-address-async";

            public static readonly WebRouteDefinition GetLocationByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetLocationById,
                null);

            public static readonly WebRouteDefinition GetLocationCollectionByOrgIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetLocationCollectionByOrgId,
                null);

            /// <summary>
            /// Uses Put, as do the other save and delete definitions throughout the file.
            /// </summary>
            public static readonly WebRouteDefinition SaveLocationRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                SaveLocation,
                null);

            /// <summary>
            /// Built with Put, not a delete method, so a caller choosing the method from this
            /// definition sends Put.
            /// </summary>
            public static readonly WebRouteDefinition DeleteLocationRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                DeleteLocation,
                null);

            public static readonly WebRouteDefinition GetAddressByLocationCoordinatesRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAddressByLocationCoordinates,
                null);

            public static readonly WebRouteDefinition GetLocationCoordinatesByAddressRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetLocationCoordinatesByAddress,
                null);
        }


        /// <summary>
        /// Like GroupRoutes, it has only a ControllerName at this level. Its Cost and Fuel classes
        /// each declare their own GroupName.
        /// </summary>
        public class LogbookRoutes
        {
            public const string ControllerName = "api/logbook";

            /// <summary>
            /// Cost entries: fetch one by id, list by date range, save, and delete.
            /// </summary>
            public class Cost
            {
                public const string GroupName = "api/logbook/cost";

                public const string GetCostEntryById = "get-cost-entry-by-id-async";
                public const string GetCostEntries = "get-cost-entry-collection-by-daterange-async";

                public const string SaveCostEntry = "save-cost-entry-async";
                public const string DeleteCostEntry = "delete-cost-entry-async";

                /// <summary>
                /// Cost declares no ControllerName, so this resolves to
                /// LogbookRoutes.ControllerName, "api/logbook". The same applies to every
                /// definition in Cost and Fuel, none of which reads the nested GroupName.
                /// </summary>
                public static readonly WebRouteDefinition GetCostEntryByIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetCostEntryById,
                    null);

                public static readonly WebRouteDefinition GetCostEntriesRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetCostEntries,
                    null);

                public static readonly WebRouteDefinition SaveCostEntryRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Put,
                    ControllerName,
                    SaveCostEntry,
                    null);

                public static readonly WebRouteDefinition DeleteCostEntryRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Put,
                    ControllerName,
                    DeleteCostEntry,
                    null);
            }

            /// <summary>
            /// Fuel purchase entries: fetch one by id, fetch the last one for an asset, list by
            /// date range, save, and delete.
            /// </summary>
            public class Fuel
            {
                public const string GroupName = "api/logbook/fuel";

                public const string GetFuelPurchaseEntryById = "get-fuel-purchase-entry-by-id-async";
                public const string GetLastFuelPurchaseEntryAssetIdById = "get-last-fuel-purchase-entry-by-assetid-async";
                public const string GetFuelPurchaseEntryCollectionByDateRange = "get-fuel-purchase-entry-collection-by-daterange-async";

                public const string SaveFuelPurchaseEntry = "save-fuel-purchase-entry-async";
                public const string DeleteFuelPurchaseEntry = "delete-fuel-purchase-entry-async";

                /// <summary>
                /// Uses the inherited "api/logbook" prefix, as in Cost. Reads use Post, while the
                /// save and delete definitions below use Put.
                /// </summary>
                public static readonly WebRouteDefinition GetFuelPurchaseEntryByIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetFuelPurchaseEntryById,
                    null);

                public static readonly WebRouteDefinition GetLastFuelPurchaseEntryAssetIdByIdRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetLastFuelPurchaseEntryAssetIdById,
                    null);

                public static readonly WebRouteDefinition GetFuelPurchaseEntryCollectionByDateRangeRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Post,
                    ControllerName,
                    GetFuelPurchaseEntryCollectionByDateRange,
                    null);

                /// <summary>
                /// Put definition. Its delete counterpart below also uses Put.
                /// </summary>
                public static readonly WebRouteDefinition SaveFuelPurchaseEntryRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Put,
                    ControllerName,
                    SaveFuelPurchaseEntry,
                    null);

                public static readonly WebRouteDefinition DeleteFuelPurchaseEntryRoute = new WebApiRouteDefinition(
                    CoreEnums.HttpMethodName.Put,
                    ControllerName,
                    DeleteFuelPurchaseEntry,
                    null);
            }
        }


        /// <summary>
        /// Position lookups: the latest positions for sets of assets and drivers, and the full
        /// position list for one trip.
        /// </summary>
        public class PositionRoutes
        {
            public const string ControllerName = "api/positions";
            public const string GroupName = "api/positions";

            /// <summary>
            /// A single segment takes both asset ids and driver ids, so one request covers both
            /// lists.
            /// </summary>
            public const string GetLatestPositionCollectionByAssetAndDriverIds = "get-latest-position-collection-by-assetids-and-driverids-async";

            public const string GetPositionCollectionByTripId = "get-position-collection-by-tripid-async";

            public static readonly WebRouteDefinition GetLatestPositionCollectionByAssetAndDriverIdsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetLatestPositionCollectionByAssetAndDriverIds,
                null);

            public static readonly WebRouteDefinition GetPositionCollectionByTripIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetPositionCollectionByTripId,
                null);
        }


        /// <summary>
        /// Lookup lists for selection controls and regional settings. It has fourteen segment
        /// constants and fourteen matching definitions, and every one uses Post under
        /// "api/selections-and-options".
        /// </summary>
        public class SelectionsRoutes
        {
            public const string ControllerName = "api/selections-and-options";
            public const string GroupName = "api/selections-and-options";

            public const string GetCountryCollection = "get-country-collection-async";
            public const string GetAssetTypeCollection = "get-assettype-collection-async";
            public const string GetFuelTypeCollection = "get-fueltype-collection-async";
            public const string GetAssetIconAndColorCollection = "get-asset-icon-and-color-collection-async";
            public const string GetMeasurementUnitTypeCollection = "get-measurement-unit-type-collection-async";
            public const string GetConsumptionUnitTypeCollection = "get-consumption-unit-type-collection-async";
            public const string GetCountryDisplayFormatCollection = "get-country-display-format-collection-async";
            public const string GetCountryLanguageCollection = "get-country-language-collection-async";
            public const string GetCountryTimeZoneCollection = "get-country-time-zone-collection-async";
            public const string GetLocationShapeTypeCollection = "get-location-shape-type-collection-async";
            public const string GetLocationColourCollection = "get-location-colour-collection-async";
            public const string GetCostTypeCollection = "get-cost-type-collection-async";
            public const string GetCurrencyTypeCollection = "get-currency-type-collection-async";

            /// <summary>
            /// Combined segment whose name covers all regional-setting selections. It stands next
            /// to the separate per-list segments above.
            /// </summary>
            public const string GetAllRegionalSettingsSelections = "get-all-regional-setting-selections-async";

            /// <summary>
            /// Pattern for all fourteen definitions in this class: Post, GroupName, and the segment
            /// of the same name.
            /// </summary>
            public static readonly WebRouteDefinition GetCountryCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCountryCollection,
                null);

            public static readonly WebRouteDefinition GetAssetTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAssetTypeCollection,
                null);

            public static readonly WebRouteDefinition GetFuelTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetFuelTypeCollection,
                null);

            public static readonly WebRouteDefinition GetAssetIconAndColorCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAssetIconAndColorCollection,
                null);

            public static readonly WebRouteDefinition GetMeasurementUnitTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetMeasurementUnitTypeCollection,
                null);

            public static readonly WebRouteDefinition GetConsumptionUnitTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetConsumptionUnitTypeCollection,
                null);

            public static readonly WebRouteDefinition GetCountryDisplayFormatCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCountryDisplayFormatCollection,
                null);

            public static readonly WebRouteDefinition GetCountryLanguageCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCountryLanguageCollection,
                null);

            public static readonly WebRouteDefinition GetCountryTimeZoneCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCountryTimeZoneCollection,
                null);

            public static readonly WebRouteDefinition GetLocationShapeTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetLocationShapeTypeCollection,
                null);

            public static readonly WebRouteDefinition GetLocationColourCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetLocationColourCollection,
                null);

            public static readonly WebRouteDefinition GetCostTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCostTypeCollection,
                null);

            public static readonly WebRouteDefinition GetCurrencyTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCurrencyTypeCollection,
                null);

            public static readonly WebRouteDefinition GetAllRegionalSettingsSelectionsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetAllRegionalSettingsSelections,
                null);
        }

        /// <summary>
        /// Session endpoints. Login and the org-specific reload use Post, while creating and
        /// changing passwords, logout and refresh use Put.
        /// </summary>
        public class SessionRoutes
        {
            public const string ControllerName = "api/sessions";
            public const string GroupName = "api/sessions";

            /// <summary>
            /// Segment constants are listed in a different order from the definitions below. Each
            /// definition reads only const values, so field order does not change any result.
            /// </summary>
            public const string SessionLogin = "login-async";
            public const string CreatePassword = "create-password-async";
            public const string ChangePassword = "change-password-async";

            public const string SessionRefresh = "refresh-session-async";
            public const string SessionLogout = "logout-async";

            public const string ReloadOrgSessionOnChange = "reload-org-specific-session-parameters-async";

            /// <summary>
            /// Only the login and reload definitions use Post in this class. Every other session
            /// definition is built with Put.
            /// </summary>
            public static readonly WebRouteDefinition SessionLoginRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                SessionLogin,
                null);

            public static readonly WebRouteDefinition CreatePasswordRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                CreatePassword,
                null);

            /// <summary>
            /// The reload segment names org-specific session parameters. It keeps the "-async"
            /// suffix and the "api/sessions" prefix like the rest.
            /// </summary>
            public static readonly WebRouteDefinition ReloadOrgSessionOnChangeRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                ReloadOrgSessionOnChange,
                null);

            public static readonly WebRouteDefinition SessionLogoutRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                SessionLogout,
                null);

            public static readonly WebRouteDefinition SessionRefreshRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                SessionRefresh,
                null);

            public static readonly WebRouteDefinition ChangePasswordRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                ChangePassword,
                null);
        }

        /// <summary>
        /// Constants only, with no WebRouteDefinition. Unlike every other class here,
        /// ControllerName "api/tests" and GroupName "api/testing" hold different literals, so code
        /// using one instead of the other gets a different prefix.
        /// </summary>
        public class TestRoutes
        {
            public const string ControllerName = "api/tests";
            public const string GroupName = "api/testing";

            public const string GetTestValueByValue = "get-value-by-id-async";
            public const string GetTestValueCollectionByGroupId = "get-values-by-groupid-async";

            public const string UpdateTestValue = "update-value-async";

            public const string DeleteTestValue = "delete-value-async";
        }


        /// <summary>
        /// Trip lookups by asset or driver, sub-trips by trip information, trips combined with
        /// out-of-trip events, combined trip information, and a parameter update. Every definition
        /// uses Post except UpdateTripParametersRoute, which uses Put.
        /// </summary>
        public class TripRoutes
        {
            public const string ControllerName = "api/trips";
            public const string GroupName = "api/trips";

            public const string GetTripCollectionByAssetId = "get-trip-collection-by-assetid-async";
            public const string GetTripCollectionByDriverId = "get-trip-collection-by-driverid-async";

            public const string GetSubTripCollectionByTripInfo = "get-sub-trip-collection-by-tripinfo-async";

            public const string GetTripAndOutOfTripEventCollectionByAssetId = "get-trip-and-outoftripevent-collection-by-assetid-async";
            /// <summary>
            /// These segments spell "driverId" with a capital I, while the by-asset segments use
            /// "assetid" in lower case. Copy the literal exactly wherever it is compared.
            /// </summary>
            public const string GetTripAndOutOfTripEventCollectionByDriverId = "get-trip-and-outoftripevent-collection-by-driverId-async";

            public const string GetCombinedTripInforCollectionByAssetId = "get-combined-trip-information-collection-by-assetid-async";
            public const string GetCombinedTripInforCollectionByDriverId = "get-combined-trip-information-collection-by-driverId-async";

            public const string UpdateTripParameters = "update-trip-parameters-async";

            public static readonly WebRouteDefinition GetTripCollectionByAssetIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetTripCollectionByAssetId,
                null);

            public static readonly WebRouteDefinition GetTripCollectionByDriverIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetTripCollectionByDriverId,
                null);

            public static readonly WebRouteDefinition GetSubTripCollectionByTripInfoRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetSubTripCollectionByTripInfo,
                null);

            public static readonly WebRouteDefinition GetTripAndOutOfTripEventCollectionByAssetIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetTripAndOutOfTripEventCollectionByAssetId,
                null);

            public static readonly WebRouteDefinition GetTripAndOutOfTripEventCollectionByDriverIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetTripAndOutOfTripEventCollectionByDriverId,
                null);

            public static readonly WebRouteDefinition GetCombinedTripInforCollectionByAssetIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCombinedTripInforCollectionByAssetId,
                null);

            /// <summary>
            /// The field name contains "Event", but it is built from
            /// GetCombinedTripInforCollectionByDriverId, the combined-information segment, not an
            /// event segment.
            /// </summary>
            public static readonly WebRouteDefinition GetCombinedTripInforEventCollectionByDriverIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetCombinedTripInforCollectionByDriverId,
                null);

            /// <summary>
            /// The only Put definition in TripRoutes.
            /// </summary>
            public static readonly WebRouteDefinition UpdateTripParametersRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                UpdateTripParameters,
                null);
        }


        /// <summary>
        /// System user management: listing, fetch by id, save, picture fetch and save, delete,
        /// status, username update, permission types, and group-based authorisation.
        /// </summary>
        public class SystemUserRoutes
        {
            public const string ControllerName = "api/system-users";
            public const string GroupName = "api/system-users";

            public const string GetSystemUserCollectionByOrgId = "get-systemuser-collection-by-orgid-async";

            public const string GetSystemUserById = "get-systemuser-by-id-async";

            public const string SaveSystemUser = "save-systemuser-async";

            public const string GetSystemUserPictureById = "get-systemuser-picture-by-id-async";

            public const string SaveSystemUserPicture = "save-systemuser-picture-async";

            public const string DeleteSystemUser = "delete-systemuser-async";

            public const string GetSystemUserStatusById = "get-systemuser-status-by-id-async";

            public const string UpdateSystemUsernameById = "update-systemuser-username-by-id-async";

            public const string GetSystemUserPermissionTypeCollection = "get-systemuser-permission-type-collection-async";

            /// <summary>
            /// Starts with "post-" and lacks the "-async" suffix the other segments carry. Its
            /// definition below is Post like the other reads.
            /// </summary>
            public const string AuthorizeByGroupIds = "post-authorize-by-groupids";

            public static readonly WebRouteDefinition GetSystemUserCollectionByOrgIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetSystemUserCollectionByOrgId,
                null);

            public static readonly WebRouteDefinition GetSystemUserByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetSystemUserById,
                null);

            public static readonly WebRouteDefinition SaveSystemUserRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                SaveSystemUser,
                null);

            public static readonly WebRouteDefinition GetSystemUserPictureByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetSystemUserPictureById,
                null);

            public static readonly WebRouteDefinition SaveSystemUserPictureRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                SaveSystemUserPicture,
                null);

            /// <summary>
            /// Delete definition built with Put, matching SaveSystemUserRoute and the picture and
            /// username updates in this class.
            /// </summary>
            public static readonly WebRouteDefinition DeleteSystemUserRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                DeleteSystemUser,
                null);

            public static readonly WebRouteDefinition GetSystemUserStatusByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetSystemUserStatusById,
                null);

            public static readonly WebRouteDefinition UpdateSystemUsernameByIdRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Put,
                GroupName,
                UpdateSystemUsernameById,
                null);

            public static readonly WebRouteDefinition GetSystemUserPermissionTypeCollectionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                GetSystemUserPermissionTypeCollection,
                null);

            public static readonly WebRouteDefinition AuthorizeByGroupIdsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Post,
                GroupName,
                AuthorizeByGroupIds,
                null);
        }

        /// <summary>
        /// Tools and utilities. All eight definitions use Get, the only class in the file where
        /// every route does.
        /// </summary>
        public class UtilityRoutes
        {
            public const string ControllerName = "api/tools-and-utilities";
            public const string GroupName = "api/tools-and-utilities";

            public const string GetConversionUnitDetails = "get-conversion-unit-details-async";
            public const string GetConvertedVolume = "get-converted-volume-async";
            public const string GetServerSettings = "get-server-settings-async";
            public const string GetAppSettings = "get-app-settings-async";
            public const string GetServerVersion = "get-server-version-async";
            public const string PingServer = "ping-server-async";
            public const string PingLocalServer = "ping-local-server-async";
            /// <summary>
            /// Cache invalidation is defined with Get like its neighbours, so nothing in the
            /// definition sets it apart from the read-only routes.
            /// </summary>
            public const string InvalidateCache = "invalidate-cache-async";

            public static readonly WebRouteDefinition GetConversionUnitDetailsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                GetConversionUnitDetails,
                null);

            public static readonly WebRouteDefinition GetConvertedVolumeRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                GetConvertedVolume,
                null);

            public static readonly WebRouteDefinition GetServerSettingsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                GetServerSettings,
                null);

            public static readonly WebRouteDefinition GetAppSettingsRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                GetAppSettings,
                null);

            public static readonly WebRouteDefinition GetServerVersionRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                GetServerVersion,
                null);

            public static readonly WebRouteDefinition PingServerRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                PingServer,
                null);

            public static readonly WebRouteDefinition PingLocalServerRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                PingLocalServer,
                null);

            /// <summary>
            /// The last of the eight Get definitions, built from InvalidateCache under
            /// "api/tools-and-utilities".
            /// </summary>
            public static readonly WebRouteDefinition InvalidateCacheRoute = new WebApiRouteDefinition(
                CoreEnums.HttpMethodName.Get,
                GroupName,
                InvalidateCache,
                null);
        }
    }
}

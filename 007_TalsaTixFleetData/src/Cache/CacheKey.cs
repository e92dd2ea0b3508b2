/*
 * Names the string keys under which data is cached. Fixed keys are plain constants. Keys for data
 * scoped to one organisation are built by extension methods on a long organisation id, which
 * append the id's decimal digits to a prefix so each organisation gets its own entry.
 */
namespace TalsaTix.Fleet.Data.Cache
{
    public static class CacheKey
    {
        /// <summary>
        /// These are bare prefixes. A full key is the prefix followed directly by the id, with no
        /// separator.
        /// </summary>
        public static class Prefixes
        {
            public const string SiteListPrefix = "SiteList";
            public const string OrgAssetsSelectionMadePrefix = "OrgAssetsSelectionMade";
            public const string OrgDriversSelectionMadePrefix = "OrgDriversSelectionMade";
        }

        public const string CurrentAppVersionNumber = "CurrentAppVersionNumber";
        public const string FirstTime = "FirstTime";
        public const string OrganisationList = "OrganisationList";
        public const string SelectedOrganisation = "SelectedOrganisation";

        public const string SelectedSites = "SelectedSites";

        public const string SelectedDashboardSites = "SelectedDashboardSites";

        public const string SelectedDashboardDate = "SelectedDashboardDate";

        public const string AssetList = "AssetList";
        public const string AssetListCount = "AssetListCount";

        public const string SelectedAssets = "SelectedAssets";

        public const string DriverList = "DriverList";

        public const string SelectedDrivers = "SelectedDrivers";

        public const string EventList = "EventList";

        public const string SelectedEvents = "SelectedEvents";

        public const string NotificationsList = "NotificationsList";

        /// <summary>
        /// The stored key string is NotificationList rather than the constant's name. It differs
        /// from NotificationsList, so the two entries do not collide.
        /// </summary>
        public const string NotificationEventsList = "NotificationList";

        public const string NotificationRuleList = "NotificationRuleList";

        public const string ServersList = "ServersList";

        public const string CountryList = "CountryList";
        public const string LanguageList = "LanguageList";
        
        public const string MeasurementTypeList = "MeasurementTypeList";
        public const string ConsumptionTypeList = "ConsumptionTypeList";

        public const string DisplayFormatList = "DisplayFormatList";

        public const string OrgClassificationList = "OrgClassificationList";

        /// <summary>
        /// Example: orgId 42 gives SiteList42, and a negative id such as -5 gives SiteList-5.
        /// </summary>
        public static string SiteListKey(this long orgId)
        {
            return Prefixes.SiteListPrefix + orgId;
        }

        /// <summary>
        /// Follows the same pattern: orgId 7 gives OrgAssetsSelectionMade7.
        /// </summary>
        public static string OrgAssetsSelectionMadeKey(this long orgId)
        {
            return Prefixes.OrgAssetsSelectionMadePrefix + orgId;
        }

        /// <summary>
        /// Follows the same pattern: orgId 7 gives OrgDriversSelectionMade7.
        /// </summary>
        public static string OrgDriversSelectionMadeKey(this long orgId)
        {
            return Prefixes.OrgDriversSelectionMadePrefix + orgId;
        }
    }
}

/*
 * Returns text for fixed keys by finding compiled resource classes through reflection and reading
 * them with ResourceManager. The only shared state is the static, settable Culture, which
 * GetString reads on every call. GetString tries a class named for the full culture, then one for
 * the parent culture, then the neutral class. If no class is found, or the value it gives is null
 * or empty, the search runs once more forced to English, and null comes back if that also finds
 * nothing. Every public member but the last is a property that runs this lookup on each read; the
 * last is a field filled once at class initialization.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Text;

namespace TalsaTix.Fleet.Language
{
    /// <summary>
    /// A static class with no instances. Every member is static, and Culture is the single mutable
    /// value all lookups read. Nothing is loaded until a member is first read.
    /// </summary>
    public static class LanguageResolver
    {
        /// <summary>
        /// The initializer runs once, when the class is first initialized, and copies
        /// CultureInfo.CurrentCulture of the thread that triggers it; later changes to
        /// CultureInfo.CurrentCulture do not reach this property unless it is set again. GetString
        /// reads it on each call, so assigning new CultureInfo("de-AT") changes what every property
        /// returns from then on. Setting it to null makes every property read throw
        /// NullReferenceException when GetString reads Culture.Name.
        /// </summary>
        public static CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;

        /// <summary>
        /// Culture-specific classes are looked up by appending "_" and the culture name, with
        /// hyphens turned into underscores. For example, "fr-CA" gives
        /// "TalsaTix.Fleet.Language.Resources.AppResources_fr_CA". A key missing from every class
        /// resolves to null.
        /// </summary>
        private const string STRINGS_ROOT = "TalsaTix.Fleet.Language.Resources.AppResources";
        /// <summary>
        /// Returns the resource string for key, or null. A reflection check picks the class to
        /// read: the class for the full culture name, then the parent culture's class, then the
        /// neutral class without suffix. If none of the three exists, or the chosen one yields a
        /// null or empty value, the method calls itself once with forceEnglishDefault true, unless
        /// the name it last tried was already English. The forced call leaves urlpart as "en" on
        /// each of its paths, so it never recurses again and the depth is at most two.
        /// </summary>
        private static string GetString(string key, bool forceEnglishDefault = false)
        {
            // Seeded with "en" so the forced pass looks for the English class first; the later
            // comparisons against "en" depend on this exact lowercase value staying in urlpart on
            // that pass.
            string urlpart = "en";
            // For the invariant culture Name is "", which gives a first class name ending in a
            // bare underscore; if no such type exists, the search goes on as for any other missing
            // class.
            if (!forceEnglishDefault)
                urlpart = LanguageResolver.Culture.Name;
            // C# identifiers cannot contain hyphens, so a class named for a culture can only carry
            // the name with underscores; "sr-Latn-RS" becomes "sr_Latn_RS" here. Only hyphens are
            // replaced, and any other character in the name passes through unchanged.
            urlpart = urlpart.Replace("-", "_");
            // A single underscore joins root and culture part: for "de-AT" the name sought is
            // "TalsaTix.Fleet.Language.Resources.AppResources_de_AT".
            string resroot = STRINGS_ROOT + "_" + urlpart;
            // The single-string overload of Type.GetType returns null, rather than throwing, when
            // no type by that name is found, and with a namespace-qualified name it searches only
            // the calling assembly and the core library, so the resource classes must be compiled
            // into the same assembly as this class. System.Type is spelled out because this class
            // declares a string property named Type; an unqualified Type.GetType in this
            // expression would bind to that property and fail to compile.
            Type t = System.Type.GetType(resroot);
            // Only a missing class leads to the parent step; a class that exists but lacks the key
            // is handled after the ResourceManager read, not here.
            if (t == null)
            {
                // The parent of a specific culture is usually its neutral language, so "de-AT"
                // falls back to "de" and the class AppResources_de. For a neutral culture such as
                // "de" the parent is the invariant culture, whose empty name gives a class name
                // ending in a bare underscore. On the forced pass urlpart stays "en", so this
                // repeats the lookup that just failed.
                urlpart = forceEnglishDefault ? "en" : LanguageResolver.Culture.Parent.Name;
                // Parent names can contain hyphens too, so the same replacement is applied before
                // the class name is built.
                urlpart = urlpart.Replace("-", "_");
                resroot = STRINGS_ROOT + "_" + urlpart;
                // If this second lookup succeeds, urlpart keeps the parent name, so a later
                // missing key compares "de", not "de_AT", against "en".
                t = System.Type.GetType(resroot);
            }

            // Reached when neither culture-specific class exists; the neutral class is the last
            // place searched before the English retry.
            if (t == null)
            {
                // Only resroot is overwritten; urlpart keeps the culture part tried last, which
                // the English checks below depend on.
                resroot = STRINGS_ROOT;
                // Same single-assembly search as the earlier Type.GetType calls, now with the bare
                // root name.
                t = System.Type.GetType(resroot);
                // With no class at all there is nothing to build a ResourceManager from, so the
                // method either retries in English or gives up without reading any resource.
                if (t == null)
                {
                    // At this point urlpart holds the parent culture's name, or "en" on the forced
                    // pass, not the original one.
                    // The comparison is case-insensitive, so "EN" also counts as English and stops
                    // the recursion.
                    if (urlpart.ToLowerInvariant() != "en")
                    {
                        // Example: Culture "de-AT", with AppResources_de_AT, AppResources_de and
                        // AppResources all missing. urlpart is "de", so the call repeats forced to
                        // English and looks for AppResources_en, then AppResources_en again, then
                        // AppResources.
                        return GetString(key, true);
                    }
                    // Returns null without reading any value; this happens on the forced pass, or
                    // on a normal pass whose parent culture is English, for example Culture
                    // "en-GB" with no resource class at all.
                    return null;
                }
            }
            // ResourceManager(Type) takes its base name from the type's full name and its assembly
            // from the type's assembly, so the class found must have a .resources stream of the
            // same name embedded beside it. A new manager is built on every call; nothing is
            // cached between property reads.
            ResourceManager rm = new ResourceManager(t);
            // No culture is passed, so the ResourceManager resolves against the current thread's
            // CurrentUICulture, not against Culture; the class chosen above and this read can
            // therefore follow different cultures. If the assembly holds no usable resources for
            // this base name, the call throws MissingManifestResourceException, which GetString
            // does not catch.
            string returnValue = rm.GetString(key);
            // An empty value is treated the same as a missing key, so an entry left blank in a
            // culture's resources never comes back as an empty string; it falls back to English or
            // becomes null.
            if (string.IsNullOrEmpty(returnValue))
            {
                // urlpart holds the suffix of the class that supplied the manager. With Culture
                // "en-US" and AppResources_en_US present but lacking the key, urlpart is "en_US",
                // which is not "en", so English is tried next. With Culture "en-US" resolved
                // through AppResources_en, urlpart is "en" and the method returns null without
                // another pass.
                if (urlpart.ToLowerInvariant() != "en")
                {
                    // Example: Culture "de-AT" resolved to the neutral AppResources because both
                    // German classes are missing, and the key is absent there. urlpart is "de", so
                    // the forced pass runs; if AppResources_en is also missing, it reads
                    // AppResources again and, finding nothing, returns null.
                    return GetString(key, true);
                }
            }
            else
                return returnValue;
            // Reached only when the value was null or empty and the class used was English
            // (urlpart "en" in any letter case); nothing falls back past this point.
            return null;
        }

        /// <summary>
        /// Every property is expression-bodied, so each read runs GetString again with the current
        /// Culture: up to three Type.GetType calls, a new ResourceManager and one resource read. A
        /// string copied out of a property keeps the language it had when read; reading the
        /// property again after Culture changes gives the new text.
        /// </summary>
        public static string NoConnectionExceptionMessage => GetString("NoConnectionExceptionMessage", false);
        /// <summary>
        /// Each property passes false explicitly, the same as the default; passing true here would
        /// skip Culture and read English only. The key is a string literal, so renaming the
        /// property leaves the lookup unchanged, while editing the literal changes which resource
        /// entry is read.
        /// </summary>
        public static string NoAccountPermission => GetString("NoAccountPermission", false);
        /// <summary>
        /// The key differs from the property name, so the resource files must carry
        /// "AppNameTalsatixMobile" and not "AppName".
        /// </summary>
        public static string AppName => GetString("AppNameTalsatixMobile", false);
        /// <summary>
        /// Worked trace for LoginUserName with Culture "de-AT": AppResources_de_AT if that class
        /// exists, else AppResources_de, else AppResources. If the class found has no non-empty
        /// "LoginUserName" entry and was not English, the lookup repeats starting from
        /// AppResources_en.
        /// </summary>
        public static string LoginUserName => GetString("LoginUserName", false);
        public static string LoginPassword => GetString("LoginPassword", false);
        public static string RememberMe => GetString("RememberMe", false);
        public static string LoginSelectServer => GetString("LoginSelectServer", false);
        public static string LoginButton => GetString("LoginButton", false);
        public static string LoginVersion => GetString("LoginVersion", false);
        public static string ServerSelection => GetString("ServerSelection", false);
        public static string LoadingOrganizationSites => GetString("LoadingOrganizationSites", false);
        public static string LoadingCompanySites => GetString("LoadingCompanySites", false);
        public static string LoadingAssetsDriversEvents => GetString("LoadingAssetsDriversEvents", false);
        public static string LoadingVehiclesUsersEvents => GetString("LoadingVehiclesUsersEvents", false);
        public static string Next => GetString("Next", false);
        public static string LoginConnectivityError => GetString("LoginConnectivityError", false);
        public static string LoginInvalidEmailError => GetString("LoginInvalidEmailError", false);
        public static string LoginNoUsernameError => GetString("LoginNoUsernameError", false);
        public static string LoginNoPasswordError => GetString("LoginNoPasswordError", false);
        public static string LoginNoServerSelectedError => GetString("LoginNoServerSelectedError", false);
        public static string InvalidCredentials => GetString("InvalidCredentials", false);
        public static string AccountLocked => GetString("AccountLocked", false);
        public static string AccountUnverified => GetString("AccountUnverified", false);
        public static string TermsAndConditionsTitle => GetString("TermsAndConditionsTitle", false);
        /// <summary>
        /// IsNullOrEmpty is the only test GetString applies, so a value made only of spaces counts
        /// as found and is returned as it is, without falling back to English; no trimming is done
        /// on long texts like this one.
        /// </summary>
        public static string TermsAndConditionsText => GetString("TermsAndConditionsText", false);
        public static string ForgotPasswordString => GetString("ForgotPasswordString", false);
        public static string ForgotPasswordTitle => GetString("ForgotPasswordTitle", false);
        public static string SendEmailButton => GetString("SendEmailButton", false);
        public static string ForgotPasswordDescription => GetString("ForgotPasswordDescription", false);
        public static string ForgotPasswordSuccessMessage => GetString("ForgotPasswordSuccessMessage", false);
        public static string ForgotPasswordSuccessTitle => GetString("ForgotPasswordSuccessTitle", false);
        public static string ForgotPasswordFailedMessage => GetString("ForgotPasswordFailedMessage", false);
        public static string ForgotPasswordFailedTitle => GetString("ForgotPasswordFailedTitle", false);
        public static string SignUp => GetString("SignUp", false);
        public static string SelectMapRefreshRate => GetString("SelectMapRefreshRate", false);
        public static string MapRefreshRate => GetString("MapRefreshRate", false);
        public static string Server => GetString("Server", false);
        public static string Refresh => GetString("Refresh", false);
        public static string Tools => GetString("Tools", false);
        public static string FilterBox => GetString("FilterBox", false);
        /// <summary>
        /// A null result goes straight to the caller. Concatenating it, as in Ok + " ", yields just
        /// " " because C# string concatenation treats null as empty, while calling a member on it,
        /// such as Ok.ToUpper(), throws NullReferenceException.
        /// </summary>
        public static string Ok => GetString("Ok", false);
        public static string Done => GetString("Done", false);
        public static string Back => GetString("Back", false);
        public static string Add => GetString("Add", false);
        public static string BackCloseWarning => GetString("BackCloseWarning", false);
        public static string AssetLabels => GetString("AssetLabels", false);
        public static string VehicleLabels => GetString("VehicleLabels", false);
        public static string SelectionViewTitle => GetString("SelectionViewTitle", false);
        public static string OrganisationsSelectionViewTitle => GetString("OrganisationsSelectionViewTitle", false);
        public static string CompaniesSelectionViewTitle => GetString("CompaniesSelectionViewTitle", false);
        public static string SitesSelectionViewTitle => GetString("SitesSelectionViewTitle", false);
        public static string SelectionOrg => GetString("SelectionOrg", false);
        public static string SelectionCompany => GetString("SelectionCompany", false);
        public static string SelectionSite => GetString("SelectionSite", false);
        public static string SelectSite => GetString("SelectSite", false);
        public static string All => GetString("All", false);
        public static string NoneSelectedLabel => GetString("NoneSelectedLabel", false);
        public static string SelectionAssets => GetString("SelectionAssets", false);
        public static string SelectionVehicles => GetString("SelectionVehicles", false);
        public static string SelectionLocations => GetString("SelectionLocations", false);
        public static string SelectAVehicle => GetString("SelectAVehicle", false);
        public static string SelectAnAsset => GetString("SelectAnAsset", false);
        public static string SelectionDrivers => GetString("SelectionDrivers", false);
        public static string SelectionUsers => GetString("SelectionUsers", false);
        public static string SelectedLabel => GetString("SelectedLabel", false);
        public static string SelectionEvents => GetString("SelectionEvents", false);
        public static string SelectedEventsLabel => GetString("SelectedEventsLabel", false);
        public static string OrgNotSelected => GetString("OrgNotSelected", false);
        public static string CompanyNotSelected => GetString("CompanyNotSelected", false);
        public static string SiteNotSelected => GetString("SiteNotSelected", false);
        /// <summary>
        /// GetString does no formatting, so count labels like this one come back exactly as stored;
        /// putting a number into the text is up to the caller.
        /// </summary>
        public static string SelectedDriverCount => GetString("SelectedDriverCount", false);
        public static string SelectedUserCount => GetString("SelectedUserCount", false);
        public static string SelectedAssetCount => GetString("SelectedAssetCount", false);
        public static string SelectedVehicleCount => GetString("SelectedVehicleCount", false);
        public static string SelectedLocationCount => GetString("SelectedLocationCount", false);
        public static string SelectedEventCount => GetString("SelectedEventCount", false);
        public static string SelectedSiteCount => GetString("SelectedSiteCount", false);
        public static string Loading => GetString("Loading", false);
        /// <summary>
        /// For Culture "en-GB" the class AppResources_en_GB is consulted before AppResources_en, so
        /// region-specific wording for unit names belongs in the region class. A key left out of
        /// that class makes urlpart "en_GB", and the forced pass then reads it from
        /// AppResources_en.
        /// </summary>
        public static string Metric => GetString("Metric", false);
        public static string Imperial => GetString("Imperial", false);
        public static string USImperial => GetString("USImperial", false);
        public static string SemiMetricUsGallons => GetString("SemiMetricUsGallons", false);
        public static string MetricHiRes => GetString("MetricHiRes", false);
        public static string GallonsLabel => GetString("GallonsLabel", false);
        public static string LitresLabel => GetString("LitresLabel", false);
        public static string ChangeServerNotification => GetString("ChangeServerNotification", false);
        public static string Map => GetString("Map", false);
        public static string FavDetail => GetString("FavDetail", false);
        public static string Assets => GetString("Assets", false);
        public static string Vehicles => GetString("Vehicles", false);
        public static string Drivers => GetString("Drivers", false);
        public static string Subtrips => GetString("Subtrips", false);
        public static string Selections => GetString("Selections", false);
        public static string Settings => GetString("Settings", false);
        public static string Logout => GetString("Logout", false);
        public static string NoConnectivityCannotFetchOrgs => GetString("NoConnectivityCannotFetchOrgs", false);
        public static string NoConnectivityCannotFetchSites => GetString("NoConnectivityCannotFetchSites", false);
        public static string NoConnectivityCannotFetchEvents => GetString("NoConnectivityCannotFetchEvents", false);
        public static string NoConnectivityCannotFetchPositions => GetString("NoConnectivityCannotFetchPositions", false);
        public static string PositionIncorrect => GetString("PositionIncorrect", false);
        public static string PositionIncorrectNoMap => GetString("PositionIncorrectNoMap", false);
        /// <summary>
        /// Fallback is decided per key, so if a culture class holds only some of these connection
        /// texts, each missing one drops to English on its own while its neighbours stay localized.
        /// </summary>
        public static string ViaWiFi => GetString("ViaWiFi", false);
        public static string ViaData => GetString("ViaData", false);
        public static string NoInternet => GetString("NoInternet", false);
        public static string PleaseNote => GetString("PleaseNote", false);
        public static string TripHistory => GetString("TripHistory", false);
        public static string NoAssociatedAsset => GetString("NoAssociatedAsset", false);
        public static string NoAssociatedVehicle => GetString("NoAssociatedVehicle", false);
        public static string DriverDetail => GetString("DriverDetail", false);
        public static string UserDetail => GetString("UserDetail", false);
        public static string AssetDetail => GetString("AssetDetail", false);
        public static string VehicleDetail => GetString("VehicleDetail", false);
        public static string Driver => GetString("Driver", false);
        public static string Asset => GetString("Asset", false);
        public static string Vehicle => GetString("Vehicle", false);
        public static string User => GetString("User", false);
        public static string NumberEvents => GetString("NumberEvents", false);
        public static string NumberTrips => GetString("NumberTrips", false);
        public static string NoAddress => GetString("NoAddress", false);
        public static string Days => GetString("Days", false);
        public static string Hours => GetString("Hours", false);
        public static string Minutes => GetString("Minutes", false);
        public static string Ago => GetString("Ago", false);
        public static string NoTripData => GetString("NoTripData", false);
        public static string MyPosition => GetString("MyPosition", false);
        public static string MapStreet => GetString("MapStreet", false);
        public static string MapSatellite => GetString("MapSatellite", false);
        public static string MapHybrid => GetString("MapHybrid", false);
        public static string ViewTrip => GetString("ViewTrip", false);
        public static string EventName => GetString("EventName", false);
        public static string EventValue => GetString("EventValue", false);
        public static string EventDate => GetString("EventDate", false);
        public static string EventLocation => GetString("EventLocation", false);
        public static string EventNoValue => GetString("EventNoValue", false);
        /// <summary>
        /// The Email labels resolve like every other key, from Culture at the moment of reading;
        /// nothing here picks a different language for each message.
        /// </summary>
        public static string EmailLastSeen => GetString("EmailLastSeen", false);
        public static string EmailLocation => GetString("EmailLocation", false);
        public static string EmailSpeed => GetString("EmailSpeed", false);
        public static string EmailLat => GetString("EmailLat", false);
        public static string EmailLon => GetString("EmailLon", false);
        public static string EmailAlt => GetString("EmailAlt", false);
        public static string EmailOdometer => GetString("EmailOdometer", false);
        public static string EmailDistance => GetString("EmailDistance", false);
        public static string EmailDuration => GetString("EmailDuration", false);
        public static string EmailMaxSpeed => GetString("EmailMaxSpeed", false);
        public static string EmailEvents => GetString("EmailEvents", false);
        public static string EmailStart => GetString("EmailStart", false);
        public static string EmailEnd => GetString("EmailEnd", false);
        public static string LocationPermissionHeading => GetString("LocationPermissionHeading", false);
        public static string LocationPermission => GetString("LocationPermission", false);
        public static string LocationFailed => GetString("LocationFailed", false);
        public static string NoAccessAssets => GetString("NoAccessAssets", false);
        public static string NoAccessVehicles => GetString("NoAccessVehicles", false);
        public static string Seconds => GetString("Seconds", false);
        public static string SemiMetricCanada => GetString("SemiMetricCanada", false);
        public static string SemiMetricUk => GetString("SemiMetricUk", false);
        public static string NoVehicles => GetString("NoVehicles", false);
        public static string AddVehicleNoVehicle => GetString("AddVehicleNoVehicle", false);
        public static string TrackVehicleTitle => GetString("TrackVehicleTitle", false);
        public static string TrackVehicleSubTitle => GetString("TrackVehicleSubTitle", false);
        public static string NoEventNotificationsTitle => GetString("NoEventNotificationsTitle", false);
        public static string AddEventNotifications => GetString("AddEventNotifications", false);
        public static string VehicleSubscriptionMap => GetString("VehicleSubscriptionMap", false);
        public static string VehicleSubscriptionRequirement => GetString("VehicleSubscriptionRequirement", false);
        public static string VehicleCreateNotification => GetString("VehicleCreateNotification", false);
        public static string SelfInstallSubscriptions => GetString("SelfInstallSubscriptions", false);
        public static string NavigateToWeb => GetString("NavigateToWeb", false);
        public static string ContactAdmin => GetString("ContactAdmin", false);
        public static string TamperProofSubscriptions => GetString("TamperProofSubscriptions", false);
        public static string SelfInstallAndTamperProofSubscriptions => GetString("SelfInstallAndTamperProofSubscriptions", false);
        public static string NoAvailableSubscriptions => GetString("NoAvailableSubscriptions", false);
        public static string SubscriptionArrears => GetString("SubscriptionArrears", false);
        public static string SubscriptionNavigateToWeb => GetString("SubscriptionNavigateToWeb", false);
        public static string SubscriptionContactAdmin => GetString("SubscriptionContactAdmin", false);
        public static string SubscriptionVehiclesSuspended => GetString("SubscriptionVehiclesSuspended", false);
        public static string SubscriptionSuspended => GetString("SubscriptionSuspended", false);
        public static string PermissionLocationSettings => GetString("PermissionLocationSettings", false);
        public static string PermissionLocationServicesTitle => GetString("PermissionLocationServicesTitle", false);
        /// <summary>
        /// The key differs from the property name, so the resources must carry
        /// "PermissionLocationRationaleTalsatixMobile".
        /// </summary>
        public static string PermissionLocationRationale => GetString("PermissionLocationRationaleTalsatixMobile", false);
        /// <summary>
        /// The key differs from the property name, so the resources must carry
        /// "PermissionStorageRationaleTalsatixMobile".
        /// </summary>
        public static string PermissionStorageRationale => GetString("PermissionStorageRationaleTalsatixMobile", false);
        /// <summary>
        /// This title reads a key equal to its own name, while PermissionLocationRationale just
        /// above reads a suffixed key, so the title and body of the same message come from entries
        /// named in two different ways.
        /// </summary>
        public static string PermissionLocationRationaleTitle => GetString("PermissionLocationRationaleTitle", false);
        public static string PermissionStorageSettings => GetString("PermissionStorageSettings", false);
        public static string PermissionStorageTitle => GetString("PermissionStorageTitle", false);
        public static string PermissionStorageRationaleTitle => GetString("PermissionStorageRationaleTitle", false);
        public static string FmVehicleIdText => GetString("FmVehicleIdText", false);
        public static string FleetNoText => GetString("FleetNoText", false);
        public static string EmpNoText => GetString("EmpNoText", false);
        public static string FmDriverIdText => GetString("FmDriverIdText", false);
        public static string IgnitionStatus => GetString("IgnitionStatus", false);
        public static string Recipient => GetString("Recipient", false);
        public static string And => GetString("And", false);
        public static string On => GetString("On", false);
        public static string UnitEventsNotSupported => GetString("UnitEventsNotSupported", false);
        public static string OnlySelfInstallDevices => GetString("OnlySelfInstallDevices", false);
        public static string DeleteNotification => GetString("DeleteNotification", false);
        public static string DeleteNotifications => GetString("DeleteNotifications", false);
        public static string Notifications => GetString("Notifications", false);
        public static string AddEventNotification => GetString("AddEventNotification", false);
        public static string EditEventNotification => GetString("EditEventNotification", false);
        public static string NotificationRules => GetString("NotificationRules", false);
        public static string SelectEventsText => GetString("SelectEventsText", false);
        public static string SelectAsset => GetString("SelectAsset", false);
        public static string SelectVehicle => GetString("SelectVehicle", false);
        public static string SelectDriversText => GetString("SelectDriversText", false);
        public static string SelectUsersText => GetString("SelectUsersText", false);
        public static string SelectDeleteRuleText => GetString("SelectDeleteRuleText", false);
        public static string ChooseRuleLabel => GetString("ChooseRuleLabel", false);
        public static string Cancel => GetString("Cancel", false);
        public static string Flash => GetString("Flash", false);
        public static string NotificationName => GetString("NotificationName", false);
        public static string NotificationSelectOrg => GetString("NotificationSelectOrg", false);
        public static string NotificationError => GetString("NotificationError", false);
        public static string Delete => GetString("Delete", false);
        public static string NotificationAssetsWithDrivers => GetString("NotificationAssetsWithDrivers", false);
        public static string NotificationAssets => GetString("NotificationAssets", false);
        public static string NotificationDrivers => GetString("NotificationDrivers", false);
        public static string NamePlaceholder => GetString("NamePlaceholder", false);
        public static string LightNotificationNamePlaceholder => GetString("LightNotificationNamePlaceholder", false);
        public static string NotificationSaved => GetString("NotificationSaved", false);
        public static string NotificationReadFilter => GetString("NotificationReadFilter", false);
        public static string NotificationUnreadFilter => GetString("NotificationUnreadFilter", false);
        public static string More => GetString("More", false);
        public static string NotificationEventNumber => GetString("NotificationEventNumber", false);
        public static string NotificationIsFetchingEvent => GetString("NotificationIsFetchingEvent", false);
        public static string Longitude => GetString("Longitude", false);
        public static string Latitude => GetString("Latitude", false);
        public static string NotificationsSelectedCount => GetString("NotificationsSelectedCount", false);
        public static string SelectAll => GetString("SelectAll", false);
        public static string NotificationsDeleteConfirm => GetString("NotificationsDeleteConfirm", false);
        public static string NotificationsDeleted => GetString("NotificationsDeleted", false);
        public static string NotificationRuleNonUniqueError => GetString("NotificationRuleNonUniqueError", false);
        public static string PermissionFetchError => GetString("PermissionFetchError", false);
        public static string SubscriptionFetchError => GetString("SubscriptionFetchError", false);
        public static string SessionExpiredError => GetString("SessionExpiredError", false);
        public static string NotificationRuleDeleteSuccess => GetString("NotificationRuleDeleteSuccess", false);
        public static string NotificationRuleNotDeleted => GetString("NotificationRuleNotDeleted", false);
        public static string Save => GetString("Save", false);
        public static string Events => GetString("Events", false);
        public static string LocationEvents => GetString("LocationEvents", false);
        public static string NotificationFilter => GetString("NotificationFilter", false);
        public static string NotificationFilterLight => GetString("NotificationFilterLight", false);
        public static string Edit => GetString("Edit", false);
        public static string NoEventPosition => GetString("NoEventPosition", false);
        public static string NoLocationToast => GetString("NoLocationToast", false);
        public static string EventFetchError => GetString("EventFetchError", false);
        public static string EventNoLocation => GetString("EventNoLocation", false);
        public static string NotificationMarkAllUnread => GetString("NotificationMarkAllUnread", false);
        public static string NotificationMarkAllRead => GetString("NotificationMarkAllRead", false);
        public static string NotificationMarkUnread => GetString("NotificationMarkUnread", false);
        public static string NotificationMarkRead => GetString("NotificationMarkRead", false);
        public static string NotificationsLoadingError => GetString("NotificationsLoadingError", false);
        public static string EventSelectionRequired => GetString("EventSelectionRequired", false);
        public static string WeekdaySelectionRequired => GetString("WeekdaySelectionRequired", false);
        public static string AssetsOrDriversRequired => GetString("AssetsOrDriversRequired", false);
        public static string Clustering => GetString("Clustering", false);
        public static string AlertNoEmailAccount => GetString("AlertNoEmailAccount", false);
        public static string ReplayVideo => GetString("ReplayVideo", false);
        public static string DriverImage => GetString("DriverImage", false);
        public static string ReplayVideoDescription => GetString("ReplayVideoDescription", false);
        public static string SaveVideo => GetString("SaveVideo", false);
        public static string VideoDownloaded => GetString("VideoDownloaded", false);
        public static string VideoNotDownloaded => GetString("VideoNotDownloaded", false);
        public static string Road => GetString("Road", false);
        public static string InCab => GetString("InCab", false);
        public static string Camera3 => GetString("Camera3", false);
        public static string Camera4 => GetString("Camera4", false);
        public static string DriverAI => GetString("DriverAI", false);
        public static string None => GetString("None", false);
        public static string TripIdVideoFile => GetString("TripIdVideoFile", false);
        public static string MaxAssetDriverMapWarning => GetString("MaxAssetDriverMapWarning", false);
        public static string MaxVehicleUserMapWarning => GetString("MaxVehicleUserMapWarning", false);
        public static string Warning => GetString("Warning", false);
        public static string Yes => GetString("Yes", false);
        public static string No => GetString("No", false);
        public static string SaveSuccess => GetString("SaveSuccess", false);
        public static string SaveFailed => GetString("SaveFailed", false);
        public static string DriverName => GetString("DriverName", false);
        public static string UserName => GetString("UserName", false);
        public static string FleetOverview => GetString("FleetOverview", false);
        public static string CropImagePageTitle => GetString("CropImagePageTitle", false);
        public static string TakePhoto => GetString("TakePhoto", false);
        public static string ChoosePhoto => GetString("ChoosePhoto", false);
        public static string DeletePhoto => GetString("DeletePhoto", false);
        public static string DeletePhotoConfirmMessage => GetString("DeletePhotoConfirmMessage", false);
        public static string AddAsset => GetString("AddAsset", false);
        public static string AddVehicle => GetString("AddVehicle", false);
        public static string EditAsset => GetString("EditAsset", false);
        public static string EditVehicle => GetString("EditVehicle", false);
        public static string AssetDetails => GetString("AssetDetails", false);
        public static string VehicleDetails => GetString("VehicleDetails", false);
        public static string UnitActivation => GetString("UnitActivation", false);
        public static string TrackingIcon => GetString("TrackingIcon", false);
        public static string SelectTrackingIcon => GetString("SelectTrackingIcon", false);
        public static string AssetDescription => GetString("AssetDescription", false);
        public static string VehicleDescription => GetString("VehicleDescription", false);
        public static string DefaultUserSelect => GetString("DefaultUserSelect", false);
        public static string NoDefaultDriver => GetString("NoDefaultDriver", false);
        public static string NoDefaultUser => GetString("NoDefaultUser", false);
        public static string DefaultUser => GetString("DefaultUser", false);
        public static string SelectDefaultUser => GetString("SelectDefaultUser", false);
        public static string AssetType => GetString("AssetType", false);
        public static string VehicleType => GetString("VehicleType", false);
        public static string SelectAssetType => GetString("SelectAssetType", false);
        public static string SelectVehicleType => GetString("SelectVehicleType", false);
        public static string AssetTypeSelect => GetString("AssetTypeSelect", false);
        public static string VehicleTypeSelect => GetString("VehicleTypeSelect", false);
        public static string VehicleSelect => GetString("VehicleSelect", false);
        public static string VinNumber => GetString("VinNumber", false);
        public static string DecodeVin => GetString("DecodeVin", false);
        public static string WhatIsVin => GetString("WhatIsVin", false);
        public static string ManualEntry => GetString("ManualEntry", false);
        public static string ManualEntryLight => GetString("ManualEntryLight", false);
        public static string RegistrationNumber => GetString("RegistrationNumber", false);
        public static string Make => GetString("Make", false);
        public static string Model => GetString("Model", false);
        public static string Year => GetString("Year", false);
        public static string FuelType => GetString("FuelType", false);
        public static string SelectFuelType => GetString("SelectFuelType", false);
        public static string FuelTypeSelect => GetString("FuelTypeSelect", false);
        public static string TargetFuelConsumption => GetString("TargetFuelConsumption", false);
        public static string AssetColour => GetString("AssetColour", false);
        public static string FieldRequired => GetString("FieldRequired", false);
        public static string FieldNumberRequired => GetString("FieldNumberRequired", false);
        public static string FieldMinValue => GetString("FieldMinValue", false);
        public static string FieldMaxValue => GetString("FieldMaxValue", false);
        public static string FieldMaxVinNumberELD => GetString("FieldMaxVinNumberELD", false);
        public static string FieldMaxMinFleetNumberELD => GetString("FieldMaxMinFleetNumberELD", false);
        public static string RegNumberNotUnique => GetString("RegNumberNotUnique", false);
        public static string FieldRequired5To3600 => GetString("FieldRequired5To3600", false);
        public static string Odometer => GetString("Odometer", false);
        public static string SaveAssetSuccess => GetString("SaveAssetSuccess", false);
        public static string SaveVehicleSuccess => GetString("SaveVehicleSuccess", false);
        public static string SaveAssetFailed => GetString("SaveAssetFailed", false);
        public static string SaveVehicleFailed => GetString("SaveVehicleFailed", false);
        public static string SelectIcon => GetString("SelectIcon", false);
        public static string SelectColour => GetString("SelectColour", false);
        public static string ConfigGroup => GetString("ConfigGroup", false);
        public static string ConfigGroupSelect => GetString("ConfigGroupSelect", false);
        public static string Country => GetString("Country", false);
        public static string CountrySelect => GetString("CountrySelect", false);
        public static string FleetNumber => GetString("FleetNumber", false);
        public static string EngineNumber => GetString("EngineNumber", false);
        public static string AssetId => GetString("AssetId", false);
        public static string AssetIdHelp => GetString("AssetIdHelp", false);
        public static string AdditionalMobileDevice => GetString("AdditionalMobileDevice", false);
        public static string TalsatixAccountNumber => GetString("TalsatixAccountNumber", false);
        public static string Notes => GetString("Notes", false);
        public static string ImeiNumber => GetString("ImeiNumber", false);
        public static string UnitType => GetString("UnitType", false);
        public static string Register => GetString("Register", false);
        public static string Deregister => GetString("Deregister", false);
        public static string ConfigureEventsThresholds => GetString("ConfigureEventsThresholds", false);
        public static string OverRevving => GetString("OverRevving", false);
        public static string SpeedingFixed => GetString("SpeedingFixed", false);
        public static string SpeedingFixedHelp => GetString("SpeedingFixedHelp", false);
        public static string SpeedingRoad => GetString("SpeedingRoad", false);
        public static string SpeedingRoadHelp => GetString("SpeedingRoadHelp", false);
        public static string HarshBraking => GetString("HarshBraking", false);
        public static string ExcessiveIdling => GetString("ExcessiveIdling", false);
        public static string HarshCornering => GetString("HarshCornering", false);
        public static string LocationEntry => GetString("LocationEntry", false);
        public static string LocationExit => GetString("LocationExit", false);
        public static string LocationStart => GetString("LocationStart", false);
        public static string LocationStopped => GetString("LocationStopped", false);
        public static string DurationAtLocation => GetString("DurationAtLocation", false);
        public static string DurationInMinutes => GetString("DurationInMinutes", false);
        public static string SelectLocation => GetString("SelectLocation", false);
        public static string MovementBetween => GetString("MovementBetween", false);
        public static string MovementBetweenDescription => GetString("MovementBetweenDescription", false);
        public static string LowVehicleBattery => GetString("LowVehicleBattery", false);
        public static string PowerDisconnect => GetString("PowerDisconnect", false);
        public static string PowerReconnect => GetString("PowerReconnect", false);
        /// <summary>
        /// Weekday names come from the resource classes, not from CultureInfo.DateTimeFormat, so
        /// they fall back like any other key in cultures whose classes lack them, whatever the
        /// culture's own calendar data holds.
        /// </summary>
        public static string Monday => GetString("Monday", false);
        public static string Tuesday => GetString("Tuesday", false);
        public static string Wednesday => GetString("Wednesday", false);
        public static string Thursday => GetString("Thursday", false);
        public static string Friday => GetString("Friday", false);
        public static string Saturday => GetString("Saturday", false);
        public static string Sunday => GetString("Sunday", false);
        public static string HarshAcceleration => GetString("HarshAcceleration", false);
        public static string SpeedFixedInfoMessage => GetString("SpeedFixedInfoMessage", false);
        public static string HarshBrakingInfoMessage => GetString("HarshBrakingInfoMessage", false);
        public static string HarshAccelerationInfoMessage => GetString("HarshAccelerationInfoMessage", false);
        public static string RevertThresholds => GetString("RevertThresholds", false);
        public static string ConfirmChangesMessage => GetString("ConfirmChangesMessage", false);
        public static string ConfirmChangesTitle => GetString("ConfirmChangesTitle", false);
        public static string CameraPermissionRationaleTitle => GetString("CameraPermissionRationaleTitle", false);
        public static string CameraPermissionRationale => GetString("CameraPermissionRationale", false);
        public static string CameraPermissionSettingsTitle => GetString("CameraPermissionSettingsTitle", false);
        public static string RegistrationNumberMaxLength => GetString("RegistrationNumberMaxLength", false);
        public static string Speed => GetString("Speed", false);
        public static string CameraPermissionSettings => GetString("CameraPermissionSettings", false);
        public static string UnitActivationRequiresAsset => GetString("UnitActivationRequiresAsset", false);
        public static string UnitActivationRequiresVehicle => GetString("UnitActivationRequiresVehicle", false);
        public static string RegisterDeviceButton => GetString("RegisterDeviceButton", false);
        public static string RegisterDeviceTitle => GetString("RegisterDeviceTitle", false);
        public static string RegisterDeviceMessage => GetString("RegisterDeviceMessage", false);
        public static string RegisterDeviceFirstMessage => GetString("RegisterDeviceFirstMessage", false);
        /// <summary>
        /// ResourceManager matches keys case-sensitively unless IgnoreCase is set, and nothing here
        /// sets it, so this entry must be named exactly "IMEINumberRequired", while the mixed-case
        /// "ImeiNumber" key above must match its own spelling.
        /// </summary>
        public static string IMEINumberRequired => GetString("IMEINumberRequired", false);
        public static string IMEINumberMustBeValid => GetString("IMEINumberMustBeValid", false);
        public static string UnitDeregisterTitle => GetString("UnitDeregisterTitle", false);
        public static string UnitDeregisterMessage => GetString("UnitDeregisterMessage", false);
        public static string UnitDeregisterSuccess => GetString("UnitDeregisterSuccess", false);
        public static string UnitDeregisterError => GetString("UnitDeregisterError", false);
        public static string UnitRegisterError => GetString("UnitRegisterError", false);
        public static string UnitRegisterArrearsError => GetString("UnitRegisterArrearsError", false);
        public static string UnitRegisterSuspendedError => GetString("UnitRegisterSuspendedError", false);
        public static string UnitRegisterSuccess => GetString("UnitRegisterSuccess", false);
        public static string UnitRegisterAlreadyInUse => GetString("UnitRegisterAlreadyInUse", false);
        public static string UnitRegisterNotFound => GetString("UnitRegisterNotFound", false);
        public static string Confirm => GetString("Confirm", false);
        public static string ConfirmMessage => GetString("ConfirmMessage", false);
        public static string Time => GetString("Time", false);
        public static string Manage => GetString("Manage", false);
        public static string Users => GetString("Users", false);
        public static string EventNotifications => GetString("EventNotifications", false);
        public static string AddTransaction => GetString("AddTransaction", false);
        public static string EditTransaction => GetString("EditTransaction", false);
        public static string TransactionDate => GetString("TransactionDate", false);
        public static string TransactionTime => GetString("TransactionTime", false);
        public static string TransactionAmount => GetString("TransactionAmount", false);
        /// <summary>
        /// This property is why GetString writes System.Type in full: inside this class an
        /// unqualified Type in an expression resolves to this string property. Removing or renaming
        /// it would not change any lookup result.
        /// </summary>
        public static string Type => GetString("Type", false);
        public static string Comments => GetString("Comments", false);
        public static string ChangeCurrency => GetString("ChangeCurrency", false);
        public static string TransactionTypeSelect => GetString("TransactionTypeSelect", false);
        public static string SelectCurrency => GetString("SelectCurrency", false);
        public static string TransactionType => GetString("TransactionType", false);
        public static string SelectTransactionType => GetString("SelectTransactionType", false);
        public static string OdometerInfo => GetString("OdometerInfo", false);
        public static string Amount => GetString("Amount", false);
        public static string CostType => GetString("CostType", false);
        public static string EditTrip => GetString("EditTrip", false);
        public static string TripClassification => GetString("TripClassification", false);
        public static string TripClassificationSelect => GetString("TripClassificationSelect", false);
        public static string FromAddress => GetString("FromAddress", false);
        public static string ToAddress => GetString("ToAddress", false);
        public static string SaveTripSuccess => GetString("SaveTripSuccess", false);
        public static string SaveTripFailed => GetString("SaveTripFailed", false);
        public static string SaveFuelPurchaseFailed => GetString("SaveFuelPurchaseFailed", false);
        public static string SaveFuelPurchaseSuccessful => GetString("SaveFuelPurchaseSuccessful", false);
        public static string AddFuelPurchase => GetString("AddFuelPurchase", false);
        public static string EditFuelPurchase => GetString("EditFuelPurchase", false);
        public static string PurchaseDate => GetString("PurchaseDate", false);
        public static string PurchaseTime => GetString("PurchaseTime", false);
        public static string FillLocation => GetString("FillLocation", false);
        public static string FillLocationInfo => GetString("FillLocationInfo", false);
        public static string Volume => GetString("Volume", false);
        public static string GooglePlayServiceNotSupported => GetString("GooglePlayServiceNotSupported", false);
        public static string Profile => GetString("Profile", false);
        public static string PersonalDetails => GetString("PersonalDetails", false);
        public static string RegionalSettings => GetString("RegionalSettings", false);
        public static string Language => GetString("Language", false);
        public static string MeasurementUnits => GetString("MeasurementUnits", false);
        public static string ConsumptionUnits => GetString("ConsumptionUnits", false);
        public static string DisplayFormat => GetString("DisplayFormat", false);
        public static string DateFormat => GetString("DateFormat", false);
        public static string TimeFormat => GetString("TimeFormat", false);
        public static string NumberFormat => GetString("NumberFormat", false);
        public static string DisplayTimezoneAbbreviations => GetString("DisplayTimezoneAbbreviations", false);
        public static string SelectCountry => GetString("SelectCountry", false);
        public static string SelectLanguage => GetString("SelectLanguage", false);
        public static string SelectUnits => GetString("SelectUnits", false);
        public static string SelectDisplayFormat => GetString("SelectDisplayFormat", false);
        public static string SaveSettingsSuccess => GetString("SaveSettingsSuccess", false);
        public static string SaveSettingsFailed => GetString("SaveSettingsFailed", false);
        /// <summary>
        /// Error-message properties can return null like any other, so code that shows this text
        /// after something else has failed also gets null if the key is absent from every class.
        /// </summary>
        public static string GenericErrorOccurred => GetString("GenericErrorOccurred", false);
        public static string GetUserPictureError => GetString("GetUserPictureError", false);
        public static string ClearDataError => GetString("ClearDataError", false);
        public static string ClearUserDataError => GetString("ClearUserDataError", false);
        public static string StoreDeviceTokenError => GetString("StoreDeviceTokenError", false);
        public static string FetchDriversError => GetString("FetchDriversError", false);
        public static string SaveSettingsError => GetString("SaveSettingsError", false);
        public static string FetchTripsForAssetError => GetString("FetchTripsForAssetError", false);
        public static string FetchDriversForSiteError => GetString("FetchDriversForSiteError", false);
        public static string GetCountryListError => GetString("GetCountryListError", false);
        public static string FetchTripsForDriverError => GetString("FetchTripsForDriverError", false);
        public static string GetEventsCountError => GetString("GetEventsCountError", false);
        public static string FetchLatestFavouritePositionsError => GetString("FetchLatestFavouritePositionsError", false);
        public static string FetchLatestAVLPositionsError => GetString("FetchLatestAVLPositionsError", false);
        public static string GetLanguageListError => GetString("GetLanguageListError", false);
        public static string FetchSubTripsForTripError => GetString("FetchSubTripsForTripError", false);
        public static string FetchLatestFavouritePositionError => GetString("FetchLatestFavouritePositionError", false);
        public static string GetSelectedEventsCountError => GetString("GetSelectedEventsCountError", false);
        public static string GetMeasurementUnitTypeListError => GetString("GetMeasurementUnitTypeListError", false);
        public static string SaveTripError => GetString("SaveTripError", false);
        public static string ProcessPositionError => GetString("ProcessPositionError", false);
        public static string UpdateEventError => GetString("UpdateEventError", false);
        public static string GetConsumptionUnitTypeListError => GetString("GetConsumptionUnitTypeListError", false);
        public static string GetSelectedDriverCountError => GetString("GetSelectedDriverCountError", false);
        public static string LoadPositionForDriverError => GetString("LoadPositionForDriverError", false);
        public static string FetchNotificationEventsError => GetString("FetchNotificationEventsError", false);
        public static string UpdateEventsError => GetString("UpdateEventsError", false);
        public static string LoadPositionForAssetError => GetString("LoadPositionForAssetError", false);
        public static string GetDisplayFormatListError => GetString("GetDisplayFormatListError", false);
        public static string FetchNotificationsError => GetString("FetchNotificationsError", false); 
        public static string GetEventsByIdsError => GetString("GetEventsByIdsError", false);
        public static string LoadDriverError => GetString("LoadDriverError", false);
        public static string UpdateNotificationEventsError => GetString("UpdateNotificationEventsError", false);
        public static string UpdateNotificationsError => GetString("UpdateNotificationsError", false);
        public static string DeleteTripsFromCacheError => GetString("DeleteTripsFromCacheError", false);
        public static string LoadFavouriteDriversError => GetString("LoadFavouriteDriversError", false);
        public static string SaveNotificationRuleError => GetString("SaveNotificationRuleError", false);
        public static string SaveVideoError => GetString("SaveVideoError", false);
        public static string EnsureDriversError => GetString("EnsureDriversError", false);
        public static string GetSiteError => GetString("GetSiteError", false);
        public static string UpdateDriverError => GetString("UpdateDriverError", false);
        public static string FetchAssetsError => GetString("FetchAssetsError", false);
        public static string FetchVinDetailsError => GetString("FetchVinDetailsError", false);
        public static string VinNotFoundHeadingError => GetString("VinNotFoundHeadingError", false);
        public static string VinNotFoundTextError => GetString("VinNotFoundTextError", false);
        public static string FetchAssetTypesError => GetString("FetchAssetTypesError", false);
        public static string FetchFuelTypesError => GetString("FetchFuelTypesError", false);
        public static string GetOrganisationCountError => GetString("GetOrganisationCountError", false);
        public static string LoadSelectedOrganisationError => GetString("LoadSelectedOrganisationError", false);
        public static string ValidateSelectedOrganisationError => GetString("ValidateSelectedOrganisationError", false);
        public static string GetAssetDetailByIdError => GetString("GetAssetDetailByIdError", false);
        public static string FetchUnitTypesAsyncError => GetString("FetchUnitTypesAsyncError", false);
        public static string SelectOrganisationError => GetString("SelectOrganisationError", false);
        public static string IsAssetDeviceCommissionedAsyncError => GetString("IsAssetDeviceCommissionedAsyncError", false);
        public static string GetSiteByIdError => GetString("GetSiteByIdError", false);
        public static string GetSiteCountError => GetString("GetSiteCountError", false);
        public static string GetAssetDeviceDetailByIdAsyncError => GetString("GetAssetDeviceDetailByIdAsyncError", false);
        public static string GetSelectedSiteCountError => GetString("GetSelectedSiteCountError", false);
        /// <summary>
        /// Keys are plain literals, and nothing checks at compile time that a matching entry
        /// exists; a misspelled key shows up only at runtime, as a null result.
        /// </summary>
        public static string GetAssetDeviceEventThresholdDefaultsByIdAsyncError => GetString("GetAssetDeviceEventThresholdDefaultsByIdAsyncError", false);
        public static string UpdateSiteError => GetString("UpdateSiteError", false);
        public static string SaveAssetDeviceDetailAsyncError => GetString("SaveAssetDeviceDetailAsyncError", false);
        public static string SaveAllSitesError => GetString("SaveAllSitesError", false);
        public static string SaveDashboardSitesError => GetString("SaveDashboardSitesError", false);
        public static string SaveDashboardDateError => GetString("SaveDashboardDateError", false);
        public static string DeleteAssetDeviceAsyncError => GetString("DeleteAssetDeviceAsyncError", false);
        public static string GetSelectedAssetCountError => GetString("GetSelectedAssetCountError", false);
        public static string LoadAssetError => GetString("LoadAssetError", false);
        public static string GetConfigGroupsError => GetString("GetConfigGroupsError", false);
        public static string LoadFavouriteAssetsError => GetString("LoadFavouriteAssetsError", false);
        public static string UpdateAssetError => GetString("UpdateAssetError", false);
        public static string UpdateAssetListError => GetString("UpdateAssetListError", false);
        public static string IsAssetRegNumberUniqueError => GetString("IsAssetRegNumberUniqueError", false);
        public static string SaveCostError => GetString("SaveCostError", false);
        public static string SaveFuelPurchaseError => GetString("SaveFuelPurchaseError", false);
        public static string GetAddressByLocationAsyncError => GetString("GetAddressByLocationAsyncError", false);
        public static string GetUserConversionUnitAsyncError => GetString("GetUserConversionUnitAsyncError", false);
        public static string GetCurrencyListError => GetString("GetCurrencyListError", false);
        public static string GetCostTypeListError => GetString("GetCostTypeListError", false);
        public static string GetCostByIdError => GetString("GetCostByIdError", false);
        public static string GetFuelByIdError => GetString("GetFuelByIdError", false);
        public static string ConvertVolumeError => GetString("ConvertVolumeError", false);
        public static string BackgroundLoadDataError => GetString("BackgroundLoadDataError", false);
        public static string FetchNotificationRulesError => GetString("FetchNotificationRulesError", false);
        public static string SaveAssetImageError => GetString("SaveAssetImageError", false);
        public static string GetOrgClassificationListError => GetString("GetOrgClassificationListError", false);
        public static string GetSystemUserOrgSessionError => GetString("GetSystemUserOrgSessionError", false);
        public static string GetOrgDetailError => GetString("GetOrgDetailError", false);
        public static string GetLocationsError => GetString("GetLocationsError", false);
        public static string SelectedOrgRemoved => GetString("SelectedOrgRemoved", false);
        public static string SelectedCompanyRemoved => GetString("SelectedCompanyRemoved", false);
        /// <summary>
        /// Each read builds its own ResourceManager, so a screen that reads many labels repeats the
        /// class search and resource read for each one; reading a property once into a local keeps
        /// that text fixed for the rest of that use.
        /// </summary>
        public static string Dashboard => GetString("Dashboard", false);
        public static string DateSelection => GetString("DateSelection", false);
        public static string Today => GetString("Today", false);
        public static string Yesterday => GetString("Yesterday", false);
        public static string LastWeek => GetString("LastWeek", false);
        public static string Last7Days => GetString("Last7Days", false);
        public static string LastMonth => GetString("LastMonth", false);
        public static string Last31Days => GetString("Last31Days", false);
        public static string ViewByUsers => GetString("ViewByUsers", false);
        public static string ViewByVehicles => GetString("ViewByVehicles", false);
        public static string Maximise => GetString("Maximise", false);
        public static string Minimise => GetString("Minimise", false);
        public static string NoDataCurrentlyAvailable => GetString("NoDataCurrentlyAvailable", false);
        public static string WidgetDoesNotSupportDateRange => GetString("WidgetDoesNotSupportDateRange", false);
        /// <summary>
        /// The key is matched exactly as written, so the resource entries must use the same
        /// spelling, "ToogleVehicle" and "ToogleUser", for these two reads to find text.
        /// </summary>
        public static string ToogleVehicle => GetString("ToogleVehicle", false);
        public static string ToogleUser => GetString("ToogleUser", false);
        public static string MostDistance => GetString("MostDistance", false);
        public static string LeastDistance => GetString("LeastDistance", false);
        public static string MostDuration => GetString("MostDuration", false);
        public static string LeastDuration => GetString("LeastDuration", false);
        public static string MostEvents => GetString("MostEvents", false);
        public static string LeastEvents => GetString("LeastEvents", false);
        public static string SortByMost => GetString("SortByMost", false);
        public static string SortByLeast => GetString("SortByLeast", false);
        public static string DrivingEvents => GetString("DrivingEvents", false);
        public static string NumberOfEvents => GetString("NumberOfEvents", false);
        public static string OtherEventsLegendTitle => GetString("OtherEventsLegendTitle", false);
        public static string GetDrivingEventsError => GetString("GetDrivingEventsError", false);
        public static string GetDrivingEventDetailsError => GetString("GetDrivingEventDetailsError", false);
        public static string AverageTripDuration => GetString("AverageTripDuration", false);
        public static string AverageHoursTraveled => GetString("AverageHoursTraveled", false);
        public static string HoursTraveled => GetString("HoursTraveled", false);
        public static string TotalTripDuration => GetString("TotalTripDuration", false);
        public static string GetAverageTripDurationError => GetString("GetAverageTripDurationError", false);
        public static string GetAverageTripDurationDetailsError => GetString("GetAverageTripDurationDetailsError", false);
        public static string AverageTripDistance => GetString("AverageTripDistance", false);
        public static string AverageTripDistanceTravelled => GetString("AverageTripDistanceTravelled", false);
        public static string TotalTripDistance => GetString("TotalTripDistance", false);
        public static string DistanceTravelled => GetString("DistanceTravelled", false);
        public static string GetAverageTripDistanceError => GetString("GetAverageTripDistanceError", false);
        public static string GetAverageTripDistanceDetailsError => GetString("GetAverageTripDistanceDetailsError", false);
        /// <summary>
        /// Unlike every property above, this is a public static field with an initializer, so
        /// GetString runs once, during class initialization, with Culture at its initial value.
        /// Field initializers run in textual order, so Culture is already set by then. Later
        /// changes to Culture do not update this value, and any caller can overwrite it. If
        /// GetString throws here, class initialization fails and every later access to any member
        /// throws TypeInitializationException.
        /// </summary>
        public static string ManageNotificationRules  = GetString("ManageNotificationRules", false);
    }
}

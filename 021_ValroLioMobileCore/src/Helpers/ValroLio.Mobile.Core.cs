/*
 * Turns Windows time zone ids into short acronyms and supplies the app's startup wiring and small
 * conversion helpers. TimeZoneShortNames builds two lookup tables once, in its static constructor,
 * from a fixed list, and checks the zone's current daylight saving state through NodaTime to pick
 * which acronym to return. BuilderExtensions.UseMobileCore registers fonts, platform services,
 * core services and subscriptions in that order, after checking that the reactive module is
 * already registered. At runtime, InitializeServiceHelper hands the built container to
 * ServiceLocator, and ActivateSubscriptions then resolves the subscription manager through that
 * locator, so the first call must come before the second. The remaining extensions are stateless
 * helpers for dates, display size, dictionaries, enum descriptions, log headers, rounding, colors,
 * embedded images, string casing and themes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Networking;
using ValroLio.Core.Extensions;
using ValroLio.Mobile.Core.Extensions;
using ValroLio.Mobile.Core.Helpers;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Managers;
using ValroLio.Mobile.Core.Options;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.Subscriptions;
using ValroLio.Mobile.Core.Themes;
using ValroLio.Reactive.Interfaces;
using ValroLio.Reactive.Modules;
using NodaTime;
using NodaTime.TimeZones;

namespace ValroLio.Mobile.Core.Helpers
{
    /// <summary>
    /// Holds its lookup tables in static state filled once on first use, so every caller shares the
    /// same read-only data after the type initializer runs.
    /// </summary>
    public static class TimeZoneShortNames
    {
        /// <summary>
        /// Maps each acronym, and each piece of an acronym written with a slash, to the first zone
        /// id registered with it. Later zones that share an acronym do not replace that entry.
        /// </summary>
        private static readonly Dictionary<string, string> _timeZoneIdsByShortName;
        /// <summary>
        /// Maps a Windows zone id to its standard and daylight acronyms. This table is the only one
        /// GetShortName reads.
        /// </summary>
        private static readonly Dictionary<string, TimeZoneAcronyms> _timeZonesById;

        /// <summary>
        /// The dictionaries must exist before LoadData runs, because every AddTimeZone call writes
        /// into both of them.
        /// </summary>
        static TimeZoneShortNames()
        {
            _timeZonesById = new Dictionary<string, TimeZoneAcronyms>();
            _timeZoneIdsByShortName = new Dictionary<string, string>();

            LoadData();
        }

        /// <summary>
        /// Chooses between the standard and daylight acronym from the zone's state at the moment of
        /// the call. For example, "Pacific Standard Time" during summer maps to a tzdb zone that is
        /// in daylight saving time, so the result is "PDT".
        /// </summary>
        public static string GetShortName(string dotNetTimeZoneId)
        {
            // PrimaryMapping is keyed by Windows zone id. An id with no entry falls back to the
            // tzdb "UTC" zone, which never observes daylight saving, so the standard acronym is
            // requested.
            var hasWindowsMapping = TzdbDateTimeZoneSource.Default.WindowsMapping.PrimaryMapping.TryGetValue(dotNetTimeZoneId, out var primaryTimezoneId);
            var timeZoneId = hasWindowsMapping ? primaryTimezoneId : "UTC";
            var zone = DateTimeZoneProviders.Tzdb[timeZoneId];
            // The instant is the current UTC time, so repeated calls for one id can return
            // different acronyms across a daylight saving change.
            var instant = Instant.FromDateTimeUtc(DateTime.UtcNow);
            var zoneDateTime = new ZonedDateTime(instant, zone);
            var isInDst = zoneDateTime.IsDaylightSavingTime();

            return !isInDst ? GetShortName(dotNetTimeZoneId, false) : GetShortName(dotNetTimeZoneId, true);
        }

        /// <summary>
        /// When no daylight acronym is given, the standard one is reused for both states. For
        /// example, "COT" is returned whether or not daylight saving is in effect. Dictionary.Add
        /// throws on a repeated id, so each id may appear only once in LoadData.
        /// </summary>
        private static void AddTimeZone(string id, string nonDaylightAcronym, string daylightAcronym = null)
        {
            _timeZonesById.Add(id, new TimeZoneAcronyms
            {
                NonDaylightAcronym = nonDaylightAcronym,
                DaylightAcronym = daylightAcronym ?? nonDaylightAcronym
            });
            // AddIfMissing keeps the first zone id for a shared acronym. "PST" therefore points to
            // "Pacific Standard Time (Mexico)", because LoadData adds it before "Pacific Standard
            // Time".
            _timeZoneIdsByShortName.AddIfMissing(nonDaylightAcronym, id);

            // A combined acronym is also indexed by each of its parts. For example, "CAT/SAST"
            // adds the keys "CAT/SAST", "CAT" and "SAST", all pointing to "South Africa Standard
            // Time".
            if(nonDaylightAcronym.Contains("/"))
            {
                foreach(var acr in nonDaylightAcronym.Split('/'))
                {
                    _timeZoneIdsByShortName.AddIfMissing(acr, id);
                }
            }

            // The test uses the raw parameter rather than the stored value, so a zone given only a
            // standard acronym gets no separate daylight keys.
            if(daylightAcronym != null)
            {
                _timeZoneIdsByShortName.AddIfMissing(daylightAcronym, id);

                if(daylightAcronym.Contains("/"))
                {
                    foreach(var acr in daylightAcronym.Split('/'))
                    {
                        _timeZoneIdsByShortName.AddIfMissing(acr, id);
                    }
                }
            }
        }

        /// <summary>
        /// An id that is not in the table is returned unchanged, so callers always get a non-empty
        /// display string for any non-empty input.
        /// </summary>
        private static string GetShortName(string dotNetTimeZoneId, bool isInDst)
        {
            if(!_timeZonesById.TryGetValue(dotNetTimeZoneId, out var timeZone))
            {
                return dotNetTimeZoneId;
            }

            return !isInDst ? timeZone.NonDaylightAcronym : timeZone.DaylightAcronym;
        }

        /// <summary>
        /// Registers every known Windows zone id with its acronyms. Because AddIfMissing keeps the
        /// first entry, the order of these calls decides which id a shared acronym points to in the
        /// short-name table. A repeated id here would make the type initializer throw, and every
        /// later use of the class would then fail.
        /// </summary>
        private static void LoadData()
        {
            AddTimeZone("Dateline Standard Time", "UTC-12");
            AddTimeZone("UTC-11", "UTC-11");
            AddTimeZone("Hawaiian Standard Time", "HAST", "HADT");
            AddTimeZone("Alaskan Standard Time", "AKST", "AKDT");
            AddTimeZone("Pacific Standard Time (Mexico)", "PST", "PDT");
            AddTimeZone("Pacific Standard Time", "PST", "PDT");
            AddTimeZone("US Mountain Standard Time", "MST", "MDT");
            AddTimeZone("Mountain Standard Time (Mexico)", "MST", "MDT");
            AddTimeZone("Mountain Standard Time", "MST", "MDT");
            AddTimeZone("Central America Standard Time", "CST", "CDT");
            AddTimeZone("Central Standard Time", "CST", "CDT");
            AddTimeZone("Central Standard Time (Mexico)", "CST", "CDT");
            AddTimeZone("Canada Central Standard Time", "CST", "CDT");
            AddTimeZone("SA Pacific Standard Time", "COT");
            AddTimeZone("Eastern Standard Time (Mexico)", "EST", "EDT");
            AddTimeZone("Eastern Standard Time", "EST", "EDT");
            AddTimeZone("US Eastern Standard Time", "EST", "EDT");
            AddTimeZone("Venezuela Standard Time", "VET");
            AddTimeZone("Paraguay Standard Time", "PYT", "PYST");
            AddTimeZone("Atlantic Standard Time", "AST", "ADT");
            AddTimeZone("Central Brazilian Standard Time", "AMT", "AMST");
            AddTimeZone("SA Western Standard Time", "AMT");
            AddTimeZone("Pacific SA Standard Time", "CLT", "CLST");
            AddTimeZone("Newfoundland Standard Time", "NST", "NDT");
            AddTimeZone("E. South America Standard Time", "BRT", "BRST");
            AddTimeZone("Argentina Standard Time", "ART");
            AddTimeZone("SA Eastern Standard Time", "GFT", "GFT");
            AddTimeZone("Greenland Standard Time", "WGT", "WGST");
            AddTimeZone("Montevideo Standard Time", "UYT", "UYST");
            AddTimeZone("Bahia Standard Time", "BRT", "BRST");
            AddTimeZone("UTC-02", "UTC-02");
            AddTimeZone("Mid-Atlantic Standard Time", "#N/A");
            AddTimeZone("Azores Standard Time", "AZOT", "AZOST");
            AddTimeZone("Cape Verde Standard Time", "CVT");
            AddTimeZone("Morocco Standard Time", "CET");
            AddTimeZone("UTC", "UTC");
            AddTimeZone("GMT Standard Time", "GMT", "BST");
            AddTimeZone("Greenwich Standard Time", "GMT");
            AddTimeZone("W. Europe Standard Time", "CET", "CEST");
            AddTimeZone("Central Europe Standard Time", "CET", "CEST");
            AddTimeZone("Romance Standard Time", "CET", "CEST");
            AddTimeZone("Central European Standard Time", "CET", "CEST");
            AddTimeZone("Libya Standard Time", "CT", "CST");
            AddTimeZone("W. Central Africa Standard Time", "WAT", "WAST");
            AddTimeZone("Namibia Standard Time", "WAT", "WAST");
            AddTimeZone("GTB Standard Time", "EET", "EEST");
            AddTimeZone("Middle East Standard Time", "EET", "EEST");
            AddTimeZone("Egypt Standard Time", "EET", "EEST");
            AddTimeZone("Syria Standard Time", "EET", "EEST");
            AddTimeZone("E. Europe Standard Time", "EET", "EEST");
            AddTimeZone("South Africa Standard Time", "CAT/SAST");
            AddTimeZone("FLE Standard Time", "EET", "EEST");
            AddTimeZone("Turkey Standard Time", "EET", "EEST");
            AddTimeZone("Israel Standard Time", "IST", "IDT");
            AddTimeZone("Jordan Standard Time", "EET", "EEST");
            AddTimeZone("Arabic Standard Time", "AST");
            AddTimeZone("Kaliningrad Standard Time", "EET");
            AddTimeZone("Arab Standard Time", "AST");
            AddTimeZone("E. Africa Standard Time", "EAT");
            AddTimeZone("Iran Standard Time", "IRST", "IRDT");
            AddTimeZone("Arabian Standard Time", "GST");
            AddTimeZone("Azerbaijan Standard Time", "AZT", "AZST");
            AddTimeZone("Russian Standard Time", "MSK");
            AddTimeZone("Mauritius Standard Time", "MUT");
            AddTimeZone("Georgian Standard Time", "GET");
            AddTimeZone("Caucasus Standard Time", "AMT", "AMST");
            AddTimeZone("Afghanistan Standard Time", "AFT");
            AddTimeZone("Pakistan Standard Time", "PKT");
            AddTimeZone("West Asia Standard Time", "UZT");
            AddTimeZone("India Standard Time", "IST");
            AddTimeZone("Sri Lanka Standard Time", "IST");
            AddTimeZone("Nepal Standard Time", "NPT");
            AddTimeZone("Central Asia Standard Time", "ALMT");
            AddTimeZone("Bangladesh Standard Time", "BST");
            AddTimeZone("Ekaterinburg Standard Time", "YEKT", "YEKST");
            AddTimeZone("Myanmar Standard Time", "MMT");
            AddTimeZone("SE Asia Standard Time", "ICT");
            AddTimeZone("N. Central Asia Standard Time", "NOVT", "NOVST");
            AddTimeZone("China Standard Time", "CST");
            AddTimeZone("North Asia Standard Time", "KRAT", "KRAST");
            AddTimeZone("Singapore Standard Time", "MYT");
            AddTimeZone("W. Australia Standard Time", "AWST");
            AddTimeZone("Taipei Standard Time", "CST");
            AddTimeZone("Ulaanbaatar Standard Time", "ULAT");
            AddTimeZone("North Asia East Standard Time", "IRKT", "IRKST");
            AddTimeZone("Tokyo Standard Time", "JST");
            AddTimeZone("Korea Standard Time", "KST");
            AddTimeZone("Cen. Australia Standard Time", "ACST", "ACDT");
            AddTimeZone("AUS Central Standard Time", "ACST");
            AddTimeZone("E. Australia Standard Time", "AEST");
            AddTimeZone("AUS Eastern Standard Time", "AEST", "AEDT");
            AddTimeZone("West Pacific Standard Time", "ChST/PGT");
            AddTimeZone("Tasmania Standard Time", "AEST", "AEDT");
            AddTimeZone("Yakutsk Standard Time", "YAKT", "YAKST");
            AddTimeZone("Central Pacific Standard Time", "SBT");
            AddTimeZone("Vladivostok Standard Time", "VLAT", "VLAST");
            AddTimeZone("New Zealand Standard Time", "NZST", "NZDT");
            AddTimeZone("UTC+12", "UTC+12");
            AddTimeZone("Fiji Standard Time", "FJT", "FJST");
            AddTimeZone("Magadan Standard Time", "MAGT", "MAGST");
            AddTimeZone("Kamchatka Standard Time", "PETT", "PETST");
            AddTimeZone("Tonga Standard Time", "TOT");
            AddTimeZone("Samoa Standard Time", "SST");
            AddTimeZone("Tomsk Standard Time", "MSK");
            AddTimeZone("PriraTor Standard Time", "DXT", "DXDT");
            AddTimeZone("PriraTor ETL Standard Time", "DXET", "DXEDT");
        }

        /// <summary>
        /// Pairs the two display acronyms for one zone. DaylightAcronym is never null after
        /// AddTimeZone, because AddTimeZone falls back to the standard acronym.
        /// </summary>
        private class TimeZoneAcronyms
        {
            public string DaylightAcronym { get; set; }
            public string NonDaylightAcronym { get; set; }
        }
    }
}

namespace ValroLio.Mobile.Core.Extensions
{
    /// <summary>
    /// The builder extensions.
    /// </summary>
    public static class BuilderExtensions
    {
        /// <summary>
        /// Uses the mobile core.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <returns>A MauiAppBuilder.</returns>
        public static MauiAppBuilder UseMobileCore(this MauiAppBuilder builder)
        {
            // The reactive module has to be registered on the same service collection before this
            // call, or startup stops with an exception.
            if(!builder.Services.IsModuleRegistered<ReactiveModule>())
                throw new InvalidOperationException("Sollazo.Config requires Sollazo.Reactive");

            // Every registration below uses a TryAdd form, so services the app registered before
            // this call are kept. Calling this method twice does not add duplicates.
            RegisterFonts(builder).Services
                .RegisterPlatformServices()
                .RegisterServices()
                .RegisterSubscriptions();

            return builder;
        }

        /// <summary>
        /// Registers the fonts.
        /// </summary>
        /// <param name="builder">The builder.</param>
        /// <returns>A MauiAppBuilder.</returns>
        private static MauiAppBuilder RegisterFonts(this MauiAppBuilder builder)
        {
            // The second argument of each AddFont is the alias that XAML and code use as the font
            // family name.
            return builder.ConfigureFonts(fonts =>
            {
                fonts.AddFont("TalsaTix-FontIcons.ttf", "MFI");
                fonts.AddFont("Assets.ttf", "AI");
                fonts.AddFont("Inter-Regular.ttf", "InterRegular");
                fonts.AddFont("Inter-Medium.ttf", "InterMedium");
            });
        }

        /// <summary>
        /// Registers the platform services.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <returns>An IServiceCollection.</returns>
        private static IServiceCollection RegisterPlatformServices(this IServiceCollection services)
        {
            // Each interface gets one shared instance for the app's lifetime, resolved the first
            // time it is requested.
            services.TryAddSingleton<IPhoneAccountManager, Mobile.Core.Platforms.Android.PhoneAccount.PhoneAccountManager>();
            services.TryAddSingleton<IGlobalPreferences, GlobalPreferencesManager>();
            services.TryAddSingleton<IKeyboardService, KeyboardService>();
            services.TryAddSingleton<IMediaSaverService, MediaSaverService>();
            services.TryAddSingleton<IPermissionService, PermissionService>();
            services.TryAddSingleton<IGeolocationService, GeolocationService>();
            services.TryAddSingleton<IBarcodeScannerService, BarcodeScannerService>();

            return services;
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <returns>An IServiceCollection.</returns>
        private static IServiceCollection RegisterServices(this IServiceCollection services)
        {
            // Registers the existing default geolocation instance, under its declared type, rather
            // than a type for the container to construct.
            services.TryAddSingleton(Geolocation.Default);
            services.TryAddSingleton<ICoreContext, CoreContext>();
            services.TryAddSingleton<IConnectivityCheckService, ConnectivityCheckService>();
            services.TryAddSingleton<IConnectivityMonitorService, ConnectivityMonitorService>();
            services.TryAddSingleton<IMainThreadDispatcher, MainThreadDispatcher>();
            services.TryAddSingleton<IUnitsOfMeasureService, UnitsOfMeasureService>();
            services.TryAddSingleton<ITimedAllowedResponseService, TimedAllowedResponseService>();
            services.TryAddSingleton<INavigationService, NavigationService>();

            // Sets the defaults for TimedAllowedResponseOptions. These are read through the
            // options system by whatever consumes them.
            services.Configure<TimedAllowedResponseOptions>(options =>
            {
                options.MaxNumOfAllowedActions = 7;
                options.TimeOutPeriod = 10;
            });

            return services;
        }

        /// <summary>
        /// Registers the subscriptions.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <returns>An IServiceCollection.</returns>
        private static IServiceCollection RegisterSubscriptions(this IServiceCollection services)
        {
            // TryAddEnumerable skips a pair that is already registered with the same
            // implementation type, so each subscription appears once among the ISubscription
            // implementations. Transient registration means each resolution creates a new
            // instance.
            services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, ConnectivityMonitorCheckSubscription>());
            services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, ConnectivityMonitorStateSubscription>());
            services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, CoreContextUpdateSubscription>());

            return services;
        }

    }
    /// <summary>
    /// The date extensions.
    /// </summary>
    public static class DateExtensions
    {
        /// <summary>
        /// Converts user date to a universal date.
        /// </summary>
        /// <param name="userDate">The user date.</param>
        /// <param name="userTimeZoneId">The user time zone ID.</param>
        /// <returns>A DateTime.</returns>
        public static DateTime ToUTCDate(this DateTime userDate, string userTimeZoneId)
        {
            // Clearing the kind makes ConvertTimeToUtc treat the value as wall-clock time in the
            // given zone. A value of kind Utc or Local with a zone that does not match would make
            // it throw ArgumentException. For example, 09:00 in a zone that is two hours ahead of
            // UTC becomes 07:00 UTC.
            var convertedToUnspecifiedTime = DateTime.SpecifyKind(userDate, DateTimeKind.Unspecified);
            // Throws TimeZoneNotFoundException when the id is not known to the system.
            var sourceTimeZone = TimeZoneInfo.FindSystemTimeZoneById(userTimeZoneId);
            var utcDate = TimeZoneInfo.ConvertTimeToUtc(convertedToUnspecifiedTime, sourceTimeZone);

            return utcDate;
        }
    }
    /// <summary>
    /// The device extensions.
    /// </summary>
    public static class DeviceExtensions
    {
        /// <summary>
        /// Compared against the main display's height in pixels, not against device-independent
        /// units.
        /// </summary>
        private const double LargeHeightInPixels = 2350;

        /// <summary>
        /// Determines whether large display.
        /// </summary>
        /// <returns>A bool.</returns>
        public static bool IsLargeDisplay()
        {
            // If reading the current display instance throws, the static MainDisplayInfo is read
            // instead. Either way, the same height threshold decides the result.
            DisplayInfo value;

            try
            {
                value = DeviceDisplay.Current.MainDisplayInfo;
                return value.Height.IsLargeDisplay();
            }
            catch
            {
                value = DeviceDisplay.MainDisplayInfo;
                return value.Height.IsLargeDisplay();
            }
        }

        /// <summary>
        /// Determines whether large display.
        /// </summary>
        /// <param name="screenSize">The screen size.</param>
        /// <returns>A bool.</returns>
        public static bool IsLargeDisplay(this double screenSize)
        {
            // The comparison is strict. A height of 2400 counts as large, and 2350 does not.
            return screenSize > LargeHeightInPixels;
        }

    }
    /// <summary>
    /// The dictionary extensions.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the if missing.
        /// </summary>
        /// <typeparam name="TKey">.</typeparam>
        /// <typeparam name="TValue">.</typeparam>
        /// <param name="dict">The dict.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void AddIfMissing<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // An existing value is kept and is never overwritten. This lets the first registration
            // win for repeated keys.
            if(!dict.ContainsKey(key))
            {
                dict.Add(key, value);
            }
        }
    }
    /// <summary>
    /// The enum extensions.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets the enum description.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A string.</returns>
        public static string GetEnumDescription(this Enum value)
        {
            // value.ToString() is used instead of value.Name because value.ToString() recursively resolve the enum value
            // see https://stackoverflow.com/questions/483794/difference-between-tostring-and-nameof-on-enum#comment76968494_483812
            var fi = value.GetType().GetField(value.ToString());

            // GetCustomAttributes with an attribute type returns an array of that type, so the
            // cast gives an empty array, not null, when no Description is present.
            var attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            // Only the first description is used. Without one, the enum member's name is returned.
            if(attributes != null && attributes.Any())
            {
                return attributes.First().Description;
            }

            return value.ToString();
        }

        /// <summary>
        /// Gets the enum by description.
        /// </summary>
        /// <typeparam name="TEnum">.</typeparam>
        /// <param name="description">The description.</param>
        /// <param name="ignoreCase">The ignore case.</param>
        /// <returns>The TEnum.</returns>
        public static TEnum GetEnumByDescription<TEnum>(string description, bool ignoreCase = false)
            where TEnum : Enum
        {
            // GetFields also returns the enum's internal value field. That field has no
            // Description and is skipped.
            var memberInfos = typeof(TEnum).GetFields();
            foreach(var field in memberInfos)
            {
                // Members without a Description never match, even when their name equals the text.
                // The first matching field found is returned.
                if(Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) is DescriptionAttribute descriptionAttribute)
                {
                    // Matching is ordinal, so culture settings do not affect it. ignoreCase only
                    // folds letter case.
                    if(string.Equals(descriptionAttribute.Description, description, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                    {
                        return (TEnum)field.GetValue(null);
                    }
                }
            }

            // Throws instead of returning a default, because the default enum value could be
            // mistaken for a real match.
            throw new ArgumentException($"Enum item with description \"{description}\" could not be found", nameof(description));
        }
    }
    /// <summary>
    /// The log extensions.
    /// </summary>
    public static class LogExtensions
    {
        /// <summary>
        /// Appends the log header info.
        /// </summary>
        /// <returns>A string.</returns>
        public static string AppendLogHeaderInfo()
        {
            // Builds one line in the same layout as an information-level log entry, with a UTC
            // timestamp, a level tag and the namespace as the source, followed by device, app,
            // region and network details.
            StringBuilder sb = new StringBuilder();
            // The trailing Z is not a format specifier, so it is copied literally to mark the time
            // as UTC.
            sb.Append($"{DateTime.UtcNow:yyyy-MM-dd HH:mm:ssZ} ");
            sb.Append("[INF] ");
            sb.Append($"[{typeof(LogExtensions).Namespace}] ");
            sb.Append($"Device information: Platform: {DeviceInfo.Platform} | OS Version: {DeviceInfo.VersionString} | Device type: {DeviceInfo.DeviceType} | Manufacturer: {DeviceInfo.Manufacturer} | Model: {DeviceInfo.Model} | Name: {DeviceInfo.Name} | Idiom: {DeviceInfo.Idiom} ");
            sb.Append($"- App version information: Version: {AppInfo.VersionString} | Build: {AppInfo.BuildString} ");
            // RegionInfo.CurrentRegion reflects the device's region setting, and IsMetric reports
            // whether that region uses metric units.
            sb.Append($"- Location information: Location: {RegionInfo.CurrentRegion.EnglishName} | Is metric: {RegionInfo.CurrentRegion.IsMetric} ");
            sb.Append($"- Network information: Network access: {Connectivity.NetworkAccess} | Profiles: ");
            var connectionProfiles = Connectivity.ConnectionProfiles;
            // Each profile is written through its ToString, followed by a semicolon. When no
            // profile list is available, the line ends after "Profiles:".
            if(connectionProfiles != null)
            {
                foreach(var connectionProfile in connectionProfiles)
                {
                    sb.Append($"{connectionProfile}; ");
                }
            }

            return sb.ToString();
        }
    }
    /// <summary>
    /// The maui app extensions.
    /// </summary>
    public static class MauiAppExtensions
    {
        /// <summary>
        /// Initializes the service helper.
        /// </summary>
        /// <param name="app">The app.</param>
        public static void InitializeServiceHelper(this MauiApp app)
        {
            // Gives ServiceLocator the built container. ActivateSubscriptions resolves through
            // ServiceLocator, so this call has to come first.
            ServiceLocator.Initialize(app.Services);
        }
    }
    /// <summary>
    /// The numeric extensions.
    /// </summary>
    public static class NumericExtensions
    {
        /// <summary>
        /// Converts to rounded decimal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A decimal.</returns>
        public static decimal ToRoundedDecimal(this decimal value)
        {
            // Rounds to two places, and ties go away from zero. For example, 2.345 becomes 2.35
            // and -2.345 becomes -2.35.
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Converts to rounded double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A double.</returns>
        public static double ToRoundedDouble(this double value)
        {
            // A double cannot hold most decimal fractions exactly, so a value that looks like a
            // tie may already sit slightly above or below it before rounding.
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Converts to rounded double.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A double.</returns>
        public static double ToRoundedDouble(this float value)
        {
            // The float is widened to double before rounding, so its binary representation error
            // carries over. For example, 0.1f becomes 0.100000001490116, which still rounds to
            // 0.1.
            return Math.Round(value, 2, MidpointRounding.AwayFromZero);
        }
    }
    /// <summary>
    /// The resource extensions.
    /// </summary>
    public static class ResourceExtensions
    {
        /// <summary>
        /// Froms the hex to maui color.
        /// </summary>
        /// <param name="hexColor">The hex color.</param>
        /// <returns>A Color.</returns>
        public static Color FromHexToMauiColor(this string hexColor)
        {
            // do not expect the application user to select a color
            // that could potentially be non-accessible
            return Color.FromArgb(hexColor);
        }

        /// <summary>
        /// Tos the embedded resource image.
        /// </summary>
        /// <param name="callingAssembly">The calling assembly.</param>
        /// <param name="imageName">The image name.</param>
        /// <returns>A byte[].</returns>
        public static byte[] ToEmbeddedResourceImage(this System.Reflection.Assembly callingAssembly, string imageName)
        {
            // The resource name is the assembly name followed by "Resources.Images" and the file
            // name. For example, "logo.png" in an assembly named App is read from
            // "App.Resources.Images.logo.png".
            using(var stream = callingAssembly.GetManifestResourceStream($"{callingAssembly.GetName().Name}.Resources.Images.{imageName}"))
            {
                // The buffer is sized from the stream length, and the whole image is returned as
                // one array.
                var fileData = new byte[stream.Length];
                stream.Read(fileData, 0, (int)fileData.Length);
                return fileData;
            }
        }
    }
    /// <summary>
    /// The string extensions.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Converts to pascal case.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>A string.</returns>
        public static string ToPascalCase(this string input)
        {
            // Null and empty input are returned unchanged, not converted to an empty string.
            if(string.IsNullOrEmpty(input))
                return input;

            // Spaces and underscores split the words and are dropped, e.g. "big_red car" gives
            // "big", "red", "car", which are joined as "BigRedCar".
            var result = System.Text.RegularExpressions.Regex.Split(input, "\\s+|_+").Where(w => w.Length > 0).ToArray();
            // Only the first letter of each word is made upper case. For example, "hELLO" becomes
            // "Hello", so acronyms inside the input lose their capitals.
            for(int i = 0; i < result.Length; i++)
            {
                if(!string.IsNullOrWhiteSpace(result[i]))
                {
                    string firstUpper = result[i].Substring(0, 1).ToUpper();
                    string restLower = result[i].Substring(1).ToLower();
                    result[i] = firstUpper + restLower;
                }
            }

            return string.Join(string.Empty, result);
        }

        /// <summary>
        /// Converts to sentence case.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>A string.</returns>
        public static string ToSentenceCase(this string input)
        {
            // Null and empty input are returned unchanged.
            if(string.IsNullOrEmpty(input))
                return input;

            // Splitting on spaces or underscores can leave empty pieces, for example from leading
            // separators or "a_ b". Those pieces are filtered out so that no extra spaces are
            // joined in.
            var result = System.Text.RegularExpressions.Regex.Split(input, "\\s+|_+").Where(w => w.Length > 0).ToArray();
            for(int i = 0; i < result.Length; i++)
            {
                if(!string.IsNullOrWhiteSpace(result[i]))
                {
                    // Only the first word keeps a capital letter. For example, "HELLO_big World"
                    // becomes "Hello big world".
                    string firstUpper = i == 0 ? result[i].Substring(0, 1).ToUpper() : result[i].Substring(0, 1).ToLower();
                    string restLower = result[i].Substring(1).ToLower();
                    result[i] = firstUpper + restLower;
                }
            }

            // Words are rejoined with single spaces, so runs of spaces and underscores in the
            // input collapse to one space.
            return string.Join(" ", result);
        }
    }
    /// <summary>
    /// The subscription extensions.
    /// </summary>
    public static class SubscriptionExtensions
    {
        /// <summary>
        /// Activates the subscriptions.
        /// </summary>
        /// <param name="app">The app.</param>
        /// <returns>A MauiApp.</returns>
        public static MauiApp ActivateSubscriptions(this MauiApp app)
        {
            // The manager is resolved through ServiceLocator, which InitializeServiceHelper must
            // set up first. If no manager is returned, activation is skipped.
            var subManager = ServiceLocator.Get<ISubscriptionManager>();
            // CancellationToken.None means this call never cancels activation.
            subManager?.ActivateSubscriptions(CancellationToken.None);

            return app;
        }
    }
    /// <summary>
    /// The theme extensions.
    /// </summary>
    public static class ThemeExtensions
    {
        /// <summary>
        /// Loads the theme.
        /// </summary>
        /// <param name="theme">The theme.</param>
        /// <exception cref="InvalidOperationException">Unsupported theme cannot be loaded.</exception>
        public static void LoadTheme(this AppTheme theme)
        {
            // Only Dark and Light map to theme types. Any other value, such as Unspecified,
            // throws.
            if(theme == AppTheme.Dark)
            {
                ThemeManager.LoadTheme<DarkTheme>();
            }
            else if(theme == AppTheme.Light)
            {
                ThemeManager.LoadTheme<LightTheme>();
            }
            else
            {
                throw new InvalidOperationException("Unsupported theme cannot be loaded.");
            }
        }
    }
}

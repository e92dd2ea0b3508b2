using System;
using System.Diagnostics;
using System.Globalization;
using MvvmCross.Logging;

namespace TalsaTix.Fleet.Utilities
{
    public static partial class Utility
    {
        /// <summary>
        /// The result of func, or returnValue when it throws (the failure is logged at logLevel with message).
        /// </summary>
        public static T Try<T>(Func<T> func, LogLevel logLevel = LogLevel.Error, string message = null, T returnValue = default)
        {
            try
            {
                return func();
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{logLevel}: {message} {ex}");
                return returnValue;
            }
        }

        /// <summary>
        /// Latitude within ±90 and longitude within ±180; 0,0 counts as no position.
        /// </summary>
        public static bool IsValidLatLng(double latitude, double longitude)
            => Math.Abs(latitude) <= 90 && Math.Abs(longitude) <= 180 && !(latitude == 0 && longitude == 0);

        /// <summary>
        /// An ISO date-time string (its clock time, as written) shown as the culture's short date and the time in the device's clock format.
        /// Text that is not a date comes back unchanged.
        /// </summary>
        public static string ToCultureDateString(this string isoDateTime, ITimeFormatUtil timeFormatUtil, CultureInfo culture)
            => Format(isoDateTime, culture, culture.DateTimeFormat.ShortDatePattern + " " + TimePattern(timeFormatUtil, false));

        public static string ToTripTimeString(this string isoDateTime, ITimeFormatUtil timeFormatUtil, CultureInfo culture)
            => Format(isoDateTime, culture, TimePattern(timeFormatUtil, false));

        public static string ToTripTimeLabelString(this string isoDateTime, ITimeFormatUtil timeFormatUtil, CultureInfo culture)
            => isoDateTime.ToTripTimeString(timeFormatUtil, culture);

        /// <summary>
        /// Day, abbreviated month and year, e.g. 06 Jan 2025.
        /// </summary>
        public static string ToTripDateString(this string isoDateTime, CultureInfo culture)
            => Format(isoDateTime, culture, "dd MMM yyyy");

        /// <summary>
        /// Short date and the time to the second, separated by '-' (e.g. 10-15), as video files are named by it.
        /// </summary>
        public static string ToEventVideoTime(this string isoDateTime, ITimeFormatUtil timeFormatUtil, CultureInfo culture)
            => Format(isoDateTime, culture, (culture.DateTimeFormat.ShortDatePattern + " " + TimePattern(timeFormatUtil, true)).Replace('/', '-').Replace(':', '-'));

        static string TimePattern(ITimeFormatUtil timeFormatUtil, bool seconds)
            => (timeFormatUtil?.Is24HourFormat() ?? true ? "HH:mm" : "h:mm") + (seconds ? ":ss" : "") + (timeFormatUtil?.Is24HourFormat() ?? true ? "" : " tt");

        static string Format(string isoDateTime, CultureInfo culture, string pattern)
            => DateTimeOffset.TryParse(isoDateTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out var value) ? value.DateTime.ToString(pattern, culture) : isoDateTime;
    }
}

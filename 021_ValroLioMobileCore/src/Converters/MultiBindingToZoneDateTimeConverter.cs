/*
 * Formats a UTC date from a multi-binding in a given time zone, adding the zone name in brackets
 * when one is given. Values arrive as [date, zone id, zone name]. Each is stored in an instance
 * property only when present and of the right type, so a missing or mistyped value keeps whatever
 * an earlier call on the same instance stored. A non-blank converter parameter replaces the
 * default format.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Core.Services.Interfaces;

namespace ValroLio.Mobile.Core.Converters
{
    public class MultiBindingToZoneDateTimeConverter : IMultiValueConverter
    {
        private DateTime UtcDateTime { get; set; }
        private string TimeZoneId { get; set; }

        private string TimeZoneName { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Any())
            {
                if (values.Length > 0)
                {
                    if (values[0] is DateTime utcDateTime)
                        UtcDateTime = utcDateTime;
                }

                if (values.Length > 1)
                {
                    if (values[1] is string timeZoneId)
                        TimeZoneId = timeZoneId;
                }

                if (values.Length > 2)
                {
                    if (values[2] is string timeZoneName)
                        TimeZoneName = timeZoneName;
                }
            }

            var format = "ddd, dd MMM yyyy HH:mm";

            try
            {
                // An unknown zone id or a failed conversion throws before the custom format is
                // read. In that case the catch prints the stored date unconverted, in the default
                // format and without the name suffix.
                var timezoneDate = GetTimeZoneDate(UtcDateTime, TimeZoneId);

                if (parameter != null && !String.IsNullOrWhiteSpace(parameter.ToString()))
                {
                    format = parameter.ToString();
                }

                var date = timezoneDate.ToString(format);
                return String.IsNullOrWhiteSpace(TimeZoneName) ? date : date + " (" + TimeZoneName + ")";
            }
            catch (Exception)
            {
                return UtcDateTime.ToString(format);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return targetTypes;
        }

        private static DateTime GetTimeZoneDate(DateTime utcDate, string timeZoneId)
        {
            // A null or empty id shows the stored value without any shift.
            if (string.IsNullOrEmpty(timeZoneId))
            { return utcDate; }

            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            // ConvertTimeFromUtc throws ArgumentException when the date's Kind is Local. Convert's
            // catch handles that like an unknown zone.
            return TimeZoneInfo.ConvertTimeFromUtc(utcDate, timeZone);
        }

    }
}

/*
 * Shows a bound date, read as UTC, in the zone named by the bindable TimeZoneId. It uses Format
 * when set and the plain ToString otherwise, and appends TimeZoneName in brackets when that is
 * non-empty. Deriving from BindableObject lets XAML bind the id, format and name onto the
 * converter instance. A failure inside the conversion returns the original bound value instead of
 * text.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Converters
{
    public class UtcToTimeZoneDateConverter : BindableObject, IValueConverter
    {
        public static readonly BindableProperty TimeZoneIdProperty =
            BindableProperty.Create(nameof(TimeZoneId), typeof(string), typeof(UtcToTimeZoneDateConverter));

        public string TimeZoneId
        {
            get => (string)GetValue(TimeZoneIdProperty);
            set => SetValue(TimeZoneIdProperty, value);
        }

        public static readonly BindableProperty FormatProperty =
            BindableProperty.Create(nameof(Format), typeof(string), typeof(UtcToTimeZoneDateConverter), string.Empty);

        public string Format
        {
            get => (string)GetValue(FormatProperty);
            set => SetValue(FormatProperty, value);
        }

        public static readonly BindableProperty TimeZoneNameProperty =
            BindableProperty.Create(nameof(TimeZoneName), typeof(string), typeof(UtcToTimeZoneDateConverter), string.Empty);

        public string TimeZoneName
        {
            get => (string)GetValue(TimeZoneNameProperty);
            set => SetValue(TimeZoneNameProperty, value);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // SpecifyKind relabels the value as UTC without shifting it, which ConvertTimeFromUtc
            // needs. This line is outside the try, so a null value throws NullReferenceException
            // and a non-DateTime throws InvalidCastException to the caller.
            var utcDate = DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc);
            try
            {
                // Format and TimeZoneName default to empty through their bindable properties.
                // TimeZoneId has no default and reads null until it is set.
                var timezoneDate = string.IsNullOrEmpty(Format) ? 
                    GetTimeZoneDate(utcDate, TimeZoneId).ToString() 
                    : GetTimeZoneDate(utcDate, TimeZoneId).ToString(Format);
                return string.IsNullOrEmpty(TimeZoneName) ? timezoneDate : timezoneDate + " (" + TimeZoneName + ")";
            }
            catch (TimeZoneNotFoundException)
            {
                return value;
            }
            catch (InvalidTimeZoneException)
            {
                return value;
            }
            catch (Exception)
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static DateTime GetTimeZoneDate(DateTime utcDate, string timeZoneId)
        {
            if (string.IsNullOrEmpty(timeZoneId))
            { timeZoneId = "Etc/UTC"; }
            var timeZone = TimeZoneInfo.FindSystemTimeZoneById(timeZoneId);
            return TimeZoneInfo.ConvertTimeFromUtc(utcDate, timeZone);
        }
    }
}

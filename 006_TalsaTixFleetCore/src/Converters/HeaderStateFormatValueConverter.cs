/*
 * Reformats a date string for a header as abbreviated day name, day, full month name and
 * four-digit year.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace TalsaTix.Fleet.Core.Converters
{
    public sealed class HeaderStateFormatValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // If parsing fails, dt keeps default(DateTime), so the header shows 01 January 0001;
            // parsing and formatting both use the current culture.
            DateTime.TryParse(value, out DateTime dt);
            return dt.ToString("ddd, dd MMMM yyyy");
        }
    }
}

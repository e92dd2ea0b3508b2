/*
 * Gives true only when the bound value is a string with at least one non-white-space character.
 * Null, a non-string, empty text or blank text all give false.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Converters
{
    public class TextLengthToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || !(value is string))
                return false;

            return !string.IsNullOrWhiteSpace(value as string);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

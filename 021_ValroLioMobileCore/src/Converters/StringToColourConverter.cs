/*
 * Parses a bound string into a MAUI Color for one-way bindings.
 */
using System;
using System.Globalization;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Converters
{
    public class StringToColourConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Microsoft.Maui.Graphics.Color result;
            // A non-string value makes the cast throw. The boolean TryParse result is not checked,
            // so the binding gets whatever result holds after the call.
            Microsoft.Maui.Graphics.Color.TryParse((string)value, out result);

            return result != null ? result : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

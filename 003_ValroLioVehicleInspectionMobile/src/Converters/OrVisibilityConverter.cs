/*
 * Combines two bound booleans with a logical OR for a multi-binding, so the target is true when
 * either source is true.
 */
using Microsoft.Maui.Controls;
using System;
using System.Globalization;

namespace ValroLio.VehicleInspection.Mobile.Converters
{
    public class OrVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Fewer than two values gives false, and any values after the second are ignored.
                if (values == null || values.Length < 2) return false;

                // A value that is not a bool, such as null, counts as false.
                bool visibility1 = values[0] as bool? ?? false; 
                bool visibility2 = values[1] as bool? ?? false;

                return visibility1 || visibility2;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}

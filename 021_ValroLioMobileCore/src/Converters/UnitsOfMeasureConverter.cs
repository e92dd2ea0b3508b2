/*
 * Shows a unit-carrying value converted into the unit named by the converter parameter, followed
 * by that unit name, formatted in the binding's culture.
 */
using System;
using System.Globalization;
using ValroLio.Mobile.Core._API.Carriers;
using Microsoft.Maui.Controls;
using TalsaTix.Core.Conversion;

namespace ValroLio.Mobile.Core.Converters
{
    public class UnitsOfMeasureConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes the next line throw NullReferenceException. A type that is not an
            // IUnitCarrier throws InvalidCastException here.
            var input = (IUnitCarrier)value;

            var converted = Converter.ConvertValue(input.Value, input.FromUnitName, parameter?.ToString());

            return $"{converted.ToString(culture)} {parameter}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

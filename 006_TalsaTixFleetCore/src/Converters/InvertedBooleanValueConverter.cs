/*
 * Negates a bool in both directions, so a two-way binding round-trips: a source true shows as
 * false, and the view's false writes back true.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace TalsaTix.Fleet.Core.Converters
{
    public class InvertedBooleanValueConverter : MvxValueConverter<bool, bool>
    {
        protected override bool Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }

        protected override bool ConvertBack(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return !value;
        }
    }
}

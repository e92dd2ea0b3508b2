/*
 * Turns an int flag into a bool for binding; only exactly 1 gives true, so 0, 2 or -1 all give
 * false.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace TalsaTix.Fleet.Core.Converters
{
    public sealed class IntToBoolValueConverter : MvxValueConverter<int, bool>
    {
        protected override bool Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == 1;
        }
    }
}

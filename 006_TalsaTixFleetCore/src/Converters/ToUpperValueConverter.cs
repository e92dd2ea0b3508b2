/*
 * Upper-cases a bound string with the current culture's casing rules; a null value stays null
 * instead of throwing.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace TalsaTix.Fleet.Core.Converters
{
    public class ToUpperValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture) {
            return value?.ToUpper();
        }
    }
}

/*
 * Maps a bound bool to a shared color for MvvmCross color bindings: true gives TrueBlueColor and
 * false gives FalseBlackColor.
 */
using System.Drawing;
using System.Globalization;
using TalsaTix.Fleet.Core.Helpers;
using TalsaTix.Fleet.Core.Styles;
using MvvmCross.Plugin.Color;
using Color = System.Drawing.Color;

namespace TalsaTix.Fleet.Core.Converters
{
    public sealed class BoolToColorValueConverter : MvxColorValueConverter
    {
        protected override Color Convert(object value, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a bool.
            if ((bool)value) {
                return SharedColors.TrueBlueColor;
            }

            return SharedColors.FalseBlackColor;
        }
    }
}

/*
 * Maps a color name string from the bound value to one of the shared palette colors for MvvmCross
 * color bindings. Names are matched as exact, case-sensitive strings, and anything unmatched falls
 * back to blue.
 */
using System.Drawing;
using System.Globalization;
using TalsaTix.Fleet.Core.Styles;
using MvvmCross.Plugin.Color;

namespace TalsaTix.Fleet.Core.Converters
{
    public sealed class ObjectToColorValueConverter : MvxColorValueConverter
    {
        protected override Color Convert(object value, object parameter, CultureInfo culture) {
            // The cast throws InvalidCastException for a non-string value; a null value casts
            // without error and reaches the default branch.
            var colorString = (string)value;
            // Case matters: "Blue" or "dimgray" match no case and end in the default, which
            // happens to give the same color as "blue".
            switch (colorString) {
                case "blue":
                    return SharedColors.Blue;

                case "green":
                    return SharedColors.Green;

                case "red":
                    return SharedColors.Red;

                case "yellow":
                    return SharedColors.Yellow;

                case "purple":
                    return SharedColors.Purple;

				case "orange":
					return SharedColors.Orange;

                case "black":
                    return SharedColors.Black;

                case "teal":
                    return SharedColors.Teal;

                case "deepSkyBlue":
                    return SharedColors.DeepSkyBlue;

                case "aqua":
                    return SharedColors.Aqua;

                case "forestGreen":
                    return SharedColors.ForestGreen;

                case "indigo":
                    return SharedColors.Indigo;

                // The key is spelled dimGray while the palette member is DimGrey, so callers must
                // send the "dimGray" spelling.
                case "dimGray":
                    return SharedColors.DimGrey;

                case "maroon":
                    return SharedColors.Maroon;

                case "lightGreen":
                    return SharedColors.LightGreen;

                case "lightBlue":
                    return SharedColors.LightBlue;

                case "fireBrick":
                    return SharedColors.FireBrick;

                case "indianRed":
                    return SharedColors.IndianRed;

                case "orchid":
                    return SharedColors.Orchid;

                case "crimson":
                    return SharedColors.Crimson;

                case "lightCoral":
                    return SharedColors.LightCoral;

                case "deepPink":
                    return SharedColors.DeepPink;

                case "darkOrange":
                    return SharedColors.DarkOrange;

                case "lightPink":
                    return SharedColors.LightPink;

                case "limeGreen":
                    return SharedColors.LimeGreen;

                // Unknown names, empty strings and null all resolve to SharedColors.Blue, so a
                // misspelled name shows blue instead of failing.
                default:
                    return SharedColors.Blue;
            }
        }
    }
}

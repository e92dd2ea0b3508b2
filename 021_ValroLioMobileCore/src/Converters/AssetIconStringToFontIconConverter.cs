/*
 * Turns a hyphen-separated icon name into an application resource key and returns the resource
 * stored under it. Empty input, or a key with no matching resource, gives an empty string. Writing
 * a value back is not supported.
 */
using System;
using System.Globalization;
using System.Text;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Core.Converters
{
    public class AssetIconStringToFontIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A bound value that is not a string makes this cast throw InvalidCastException.
            var stringValue = (string)value;

            if (string.IsNullOrEmpty(stringValue))
            {
                return string.Empty;
            }

            object res;

            if (Application.Current.Resources.TryGetValue(FormatAssetIconString(stringValue), out res))
            {
                return res;
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string FormatAssetIconString(string assetIconString)
        {
            var stringBuilder = new StringBuilder();
            // Each part is lower-cased before title-casing, because ToTitleCase leaves all-capital
            // words as they are. For example, "arrow-LEFT" becomes "Arrow" plus "Left", giving the
            // key "ArrowLeftAssetIcon".
            var assetIconStringParts = assetIconString.Split('-');

            foreach (var assetIconStringPart in assetIconStringParts)
            {
                stringBuilder.Append(CultureInfo.InvariantCulture.TextInfo.ToTitleCase(assetIconStringPart.ToLowerInvariant()));
            }

            stringBuilder.Append("AssetIcon");

            return stringBuilder.ToString();
        }
    }
}

/*
 * Extension helpers that build a position key from an asset or driver id plus view mode, and
 * normalise a language code.
 */
using System.Dynamic;
using System.Runtime.CompilerServices;
using TalsaTix.Fleet.Common;

using System.Globalization;
using System.Net.Http;

namespace TalsaTix.Fleet.Data
{
    public static class Utils
    {
        public static string GetPositionId(
            this ExtendedPositionEntity position,
            bool isAsset)
            => string.Format("{0}_{1}",
                isAsset ? position.AssetId : position.DriverId, position.viewMode);

        public static string ToFormattedEnglishCulture(this string languageToUse)
        {
            if (string.IsNullOrWhiteSpace(languageToUse))
                languageToUse = CultureInfo.CurrentCulture.Name;

            // Any code whose lowercase form contains "en" collapses to "en", so "en-GB" gives
            // "en"; other codes are returned unchanged.
            if (languageToUse.ToLower().Contains("en"))
                return "en";

            return languageToUse;
        }
    }
}

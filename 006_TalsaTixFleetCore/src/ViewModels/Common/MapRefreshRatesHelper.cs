using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core.ViewModels.Common
{
    /// <summary>
    /// The map refresh rates offered; a rate's Name is its interval in minutes, written invariantly.
    /// </summary>
    public static class MapRefreshRatesHelper
    {
        static readonly string[] Rates = { "0.5", "1", "2", "5", "10" };

        /// <summary>
        /// A fresh list each time, so a screen can mark its own selection.
        /// </summary>
        public static List<MapRefreshRate> MapRefreshRateList => Rates.Select(x => new MapRefreshRate(x)).ToList();

        /// <summary>
        /// Under a minute in seconds, else in minutes (e.g. "0.5" gives "30 Seconds"); a name that is not a number comes back unchanged.
        /// </summary>
        public static string GetMapRefreshRateDisplayName(string name)
        {
            if (!double.TryParse(name, NumberStyles.Float, CultureInfo.InvariantCulture, out var minutes))
                return name;
            return minutes < 1 ? $"{minutes * 60:0} {LanguageResolver.Seconds}" : $"{minutes:0.#} {LanguageResolver.Minutes}";
        }
    }
}

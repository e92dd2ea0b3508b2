using System.Globalization;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core
{
    public static class Localise
    {
        /// <summary>
        /// Makes the user's language the culture of the app's texts and formatting.
        /// </summary>
        public static void SetCulture(IUserSettings userSettings)
        {
            var culture = CultureInfo.GetCultureInfo(userSettings.LanguageToUse ?? string.Empty);
            LanguageResolver.Culture = culture;
            CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
        }
    }
}

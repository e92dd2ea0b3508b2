using System.Collections.Generic;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Converters
{
    /// <summary>
    /// Converts between the API's underscore locale codes and the codes the UI expects.
    /// </summary>
    public static class LanguageConverter
    {
        #region Fields

        /// <summary>
        /// Common map for Language Code's to UI preferrable display.
        /// 
        /// NOTE: This will NOT be stored, and is not to be persisted anywhere!
        /// Key = Api's language code format.
        /// Value = UI preferred language code.
        /// </summary>
        private static readonly Dictionary<string, string> LanguageCodesUiMap = new Dictionary<string, string>
                                                                                {
                                                                                    { "zh_TW", "zh-HK" },
                                                                                    { "pt", "pt-PT" },
                                                                                    { "en_gb", "en" },
                                                                                    { "en_us", "en" },
                                                                                    { "fr_CI", "fr" },
                                                                                    { "PigLatin", "" },
                                                                                };

        #endregion Fields

        #region Methods

        /// <summary>
        /// Returns the language coed for the provided locale in UI Language format, ie change pt_PT to pt-PT
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public static string ToUILanguageCode(this string languageCode)
        {
            // Null, empty and whitespace-only codes come back unchanged rather than throwing.
            if (string.IsNullOrWhiteSpace(languageCode))
            {
                return languageCode;
            }

            // The key lookup is case-sensitive, so "en_GB" is not matched by "en_gb". It only has
            // its underscore swapped, giving "en-GB".
            return LanguageCodesUiMap.ContainsKey(languageCode) ? LanguageCodesUiMap[languageCode].Replace("_", "-") : languageCode.Replace("_", "-");
        }

        /// <summary>
        /// Returns the language code for the provided locale in API format.
        /// eg: pt-PT => pt
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public static string ToApiLanguageCode(this string languageCode)
        {
            // Reverse lookup by value. "en" is the value for more than one key, so the result is
            // whichever of those keys is met first while enumerating.
            foreach (var item in LanguageCodesUiMap)
            {
                if (item.Value == languageCode)
                {
                    return item.Key;
                }
            }

            // A code with no matching value is returned as it is. Hyphens are not turned back into
            // underscores.
            return languageCode;
        }

        #endregion Methods
    }
}

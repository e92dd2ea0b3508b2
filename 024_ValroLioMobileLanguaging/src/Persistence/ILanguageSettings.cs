/*
 * Defines local storage for language data: downloaded language files and their last-modified
 * timestamps, keyed by language code, plus the chosen current language and the cached
 * supported-language list.
 */
using ValroLio.Mobile.Languaging.Models;
using System;
using System.Collections.Generic;

namespace ValroLio.Mobile.Languaging.Persistence
{
    public interface ILanguageSettings
    {
        void SaveLanguageFile(string json, string languageCode);

        Dictionary<string, string> GetDictionary(string languageCode);

        DateTimeOffset GetLastModifiedDate(string languageCode);

        void SetLastModifiedDate(string languageCode, DateTimeOffset lastModifiedDate);

        /// <summary>
        /// Takes the supported list so an implementation can fall back to matching the device
        /// culture.
        /// </summary>
        string GetCurrentLanguage(List<Language> supportedLanguages);

        void SaveCurrentLanguage(string shortCode);

        List<Language> GetSupportedLanguages();

        void SaveSupportedLanguages(List<Language> languages);
    }
}

using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Languaging.Models;
using ValroLio.Mobile.Languaging.Parsers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace ValroLio.Mobile.Languaging.Persistence
{
    /// <summary>
    /// A local file based store for Language Options
    /// </summary>
    public class LanguageSettings : ILanguageSettings
    {
        private readonly string _fileDirectory;
        private readonly IGlobalPreferences _userPrefSettingsManager;
        private readonly string _currentLanguagePreferenceKey = "CurrentLanguage";
        private readonly string _supportedLanguagesPreferenceKey = "SupportedLanguages";

        /// <summary>
        /// Constructor
        /// </summary>
        public LanguageSettings(IGlobalPreferences userPrefSettingsManager)
        {
            _userPrefSettingsManager = userPrefSettingsManager;
            // Get local application data storage dir
            _fileDirectory = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Languages");

            // Check dir exists and create if it doesn't
            if (!Directory.Exists(_fileDirectory))
            {
                Directory.CreateDirectory(_fileDirectory);
            }
        }

        /// <summary>
        /// Empty or null json is ignored so a failed download never wipes the cached file; the code
        /// is checked only after that.
        /// </summary>
        public void SaveLanguageFile(string json, string languageCode)
        {
            if(string.IsNullOrEmpty(json))
            {
                return;
            }
            // Check language code is supplied
            if (string.IsNullOrEmpty(languageCode))
            {
                throw new ArgumentNullException(nameof(languageCode));
            }

            // Delete the file if it already exists
            var filename = Path.Combine(_fileDirectory, languageCode + ".json");
            // Deleting first means a crash between delete and write leaves no file, and
            // GetDictionary then returns empty.
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            // Create file and close stream
            File.Create(filename).Close();

            // Write json to file
            File.WriteAllText(filename, json);
        }

        /// <summary>
        /// Never throws and never returns null: a missing code, a missing file or bad JSON all
        /// yield an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetDictionary(string languageCode)
        {
            var result = new Dictionary<string, string>();

            if (string.IsNullOrEmpty(languageCode))
            {
                return result;
            }

            try
            {
                var filename = Path.Combine(_fileDirectory, languageCode + ".json");

                if (File.Exists(filename))
                {
                    result = JsonFileParser.ParseFile(filename);
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// The language code itself is the preference key, stored as culture-formatted text; with
        /// no entry it yields MinValue.
        /// </summary>
        public DateTimeOffset GetLastModifiedDate(string languageCode)
        {
            return DateTimeOffset.Parse(_userPrefSettingsManager.Get(languageCode, DateTimeOffset.MinValue.ToString()));
        }

        public void SetLastModifiedDate(string languageCode, DateTimeOffset lastModifiedDate)
        {
            // ToString uses the current culture, so a culture change between save and read can
            // make Parse fail.
            _userPrefSettingsManager.Set(languageCode, lastModifiedDate.ToString());
        }

        /// <summary>
        /// A saved "PigLatin" preference wins; otherwise a saved language is ignored and the device
        /// culture decides.
        /// </summary>
        public string GetCurrentLanguage(List<Language> supportedLanguages)
        {
            var result = _userPrefSettingsManager.Get<string>(_currentLanguagePreferenceKey);
            if (result == "PigLatin")
            {
                return result;
            }
            // match the current culture against the supported languages
            var language = supportedLanguages.FirstOrDefault(x => string.Equals(x.Code, CultureInfo.CurrentCulture.Name.Replace("-", "_"), StringComparison.InvariantCultureIgnoreCase));
            if (language is null)
            {
                // if there is no match for our current culture, try a two letter iso language code.
                language = supportedLanguages.Where(x => x.Code.ToLower() == CultureInfo.CurrentCulture.TwoLetterISOLanguageName).FirstOrDefault();
            }
            if(language == null)
            {
                // Default when neither the full culture nor its language matches.
                return "en_GB";
            }
            return language.Code;
        }

        /// <summary>
        /// Saves the short code for the current language to permanent storage
        /// </summary>
        /// <param name="shortCode"></param>
        public void SaveCurrentLanguage(string shortCode)
        {
            _userPrefSettingsManager.Set<string>(_currentLanguagePreferenceKey, shortCode);
        }

        /// <summary>
        /// Gets cached languages
        /// </summary>
        /// <returns></returns>
        public List<Language> GetSupportedLanguages()
        {
            var serialisedLanguages = _userPrefSettingsManager.Get<string>(_supportedLanguagesPreferenceKey);
            if(string.IsNullOrEmpty(serialisedLanguages))
            {
                // Null, not an empty list, signals that nothing has been cached yet.
                return null;
            }
            return JsonSerializer.Deserialize<List<Language>>(serialisedLanguages);
        }

        /// <summary>
        /// Saves cached languages
        /// </summary>
        /// <param name="languages"></param>
        public void SaveSupportedLanguages(List<Language> languages)
        {
            var serialisedLanguages = JsonSerializer.Serialize(languages);
            _userPrefSettingsManager.Set<string>(_supportedLanguagesPreferenceKey, serialisedLanguages);
        }
    }
}

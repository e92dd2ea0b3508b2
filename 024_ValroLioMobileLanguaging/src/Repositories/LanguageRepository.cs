/*
 * Fetches language data over HTTP from a base URL: a per-module, per-code language set returned as
 * raw JSON text, and a master list of supported languages sorted by translated name. Both requests
 * put the application name in an X-Forwarded-Service header. The language-set call lets HTTP
 * failures propagate, while the supported-languages call swallows every error and returns an empty
 * list.
 */
using ValroLio.Mobile.Languaging.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Languaging.Repositories
{
    /// <summary>
    /// Repository for language API
    /// </summary>
    public class LanguageRepository : ILanguageRepository
    {
        private string _applicationName;
        private HttpClient _httpClient;
        private readonly string _baseUrl;
        private readonly string _languageUrl;
        private readonly string _supportedLanguagesUrl;

        public LanguageRepository(string apiUrl, string applicationName, HttpClient client)
        {
            _applicationName = applicationName;
            _httpClient = client;
            // Trailing slashes are removed so joining with '/' gives exactly one separator; a base
            // ending in "lang/" becomes "lang". A null apiUrl throws here.
            _baseUrl = apiUrl.TrimEnd('/');
            // {0} is the module and {1} the language code, filled in by string.Format in
            // GetLanguageSet.
            _languageUrl = "{0}/{1}/langset.json";
            _supportedLanguagesUrl = "master.json";
        }

        /// <summary>
        /// Gets the specific language set for a module and language code
        /// </summary>
        /// <param name="module"></param>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public async Task<string> GetLanguageSet(string module, string languageCode = "en_GB")
        {
            if (string.IsNullOrEmpty(module))
            {
                throw new ArgumentNullException(nameof(module));
            }

            // Language code contract check
            if(languageCode == "en" || languageCode == "en_gb")
            {
                // Maps "en" and "en_gb" to "en_GB"; the match is exact and case-sensitive, so "EN"
                // or "en-GB" pass through unchanged.
                languageCode = "en_GB";
            }

            // Language code contract check
            if (languageCode == "en_us")
            {
                languageCode = "en_US";
            }

            // For module "shop" and code "fr_FR" the final URL is the base plus
            // "/shop/fr_FR/langset.json".
            var urlPath = string.Format(_languageUrl, module, languageCode);
            var url = string.Join('/', _baseUrl, urlPath);
            // DefaultRequestHeaders belong to the injected HttpClient, so this header also goes
            // out on every later request made through that client.
            _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("X-Forwarded-Service", _applicationName);

            // GetStringAsync throws on a non-success status, and nothing in this method catches
            // it.
            var content = await _httpClient.GetStringAsync(url);

            return content;
        }

        public async Task<List<Language>> GetSupportedLanguages()
        {
            var result = new List<Language>();

            try
            {
                // Compose the url to get supported languages
                var urlPath = $"{_supportedLanguagesUrl}";
                var url = string.Join('/', _baseUrl, urlPath);

                // Make sure the calling service name is in the header
                _httpClient.DefaultRequestHeaders.TryAddWithoutValidation("X-Forwarded-Service", _applicationName);


                using var responseStream = await _httpClient.GetStreamAsync(url).ConfigureAwait(false);
                var languages = JsonSerializer.Deserialize<Languages>(responseStream);

                if (languages != null)
                {
                    // If the JSON has no SupportedLanguages list, OrderBy throws on null and the
                    // catch below turns that into an empty result.
                    result = languages.SupportedLanguages.OrderBy(x => x.TranslatedName).ToList();
                }
            }
            catch (Exception)
            {
            }

            return result;
        }
    }
}

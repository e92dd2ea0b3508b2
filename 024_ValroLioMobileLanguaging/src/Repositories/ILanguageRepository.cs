/*
 * Defines remote fetching of a module's language set as raw JSON text and of the supported
 * language list.
 */
using ValroLio.Mobile.Languaging.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Languaging.Repositories
{
    public interface ILanguageRepository
    {
        Task<string> GetLanguageSet(string module, string languageCode = "en_GB");

        Task<List<Language>> GetSupportedLanguages();
    }
}

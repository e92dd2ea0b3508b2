/*
 * Shape of the supported-languages response: a language list and client language.
 */
using System.Collections.Generic;

namespace ValroLio.Mobile.Languaging.Models
{
    public class Languages
    {
        public List<Language> SupportedLanguages { get; set; }
        
        public string ClientLanguage { get; set; }
    }
}

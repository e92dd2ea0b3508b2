/*
 * Shape of a downloaded language file: its code, text direction and key-to-text table.
 */
using System.Collections.Generic;

namespace ValroLio.Mobile.Languaging.Models
{
    public class LanguageSet
    {
        public string LanguageCode { get; set; }

        public string Direction { get; set; }

        public Dictionary<string, string> LanguageStrings { get; set; }
    }
}

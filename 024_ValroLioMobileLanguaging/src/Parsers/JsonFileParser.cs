/*
 * Reads a language JSON file from disk and returns its key-to-text table. It returns an empty
 * dictionary when the file is missing, the JSON is the literal null, or the table is absent.
 * Malformed JSON is not caught here: the deserializer's exception reaches the caller, and
 * LanguageSettings.GetDictionary swallows it.
 */
using ValroLio.Mobile.Languaging.Models;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace ValroLio.Mobile.Languaging.Parsers
{
    public class JsonFileParser
    {
        public static Dictionary<string, string> ParseFile(string filePath)
        {
            var result = new Dictionary<string, string>();

            if (!File.Exists(filePath))
            {
                return result;
            }

            using (var sr = new StreamReader(filePath))
            {
                var json = sr.ReadToEnd();
                var languageSet = JsonSerializer.Deserialize<LanguageSet>(json);

                if (languageSet != null)
                {
                    // LanguageStrings may be null when the JSON lacks it; keep the empty dictionary then.
                    result = languageSet.LanguageStrings ?? result;
                }
            }

            return result;
        }
    }
}

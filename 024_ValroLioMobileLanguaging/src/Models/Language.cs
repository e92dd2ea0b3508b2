/*
 * Describes one selectable language, whose shown text comes from Name or TranslatedName depending
 * on a flag.
 */
namespace ValroLio.Mobile.Languaging.Models
{
    public class Language
    {
        public string Code { get; set; }

        public string Name { get; set; }

        public string TranslatedName { get; set; }

        public bool UseTranslatedName { get; set; }

        /// <summary>
        /// Yields null when the chosen name was never set.
        /// </summary>
        public string DisplayName => UseTranslatedName ? TranslatedName : Name;

        public override string ToString()
        {
            return DisplayName;
        }
    }
}

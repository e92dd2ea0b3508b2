/*
 * Carries one culture's names, its date and time patterns and its number separators as plain text.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    /// <summary>
    /// Culture display settings, the model of DtoCountryDisplayFormat.
    /// </summary>
    public class ModelCountryDisplayFormat : ModelBase
    {
        public int Id { get; set; }
        public string EnglishName { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Patterns are held as given; nothing here parses them or checks them against a culture.
        /// </summary>
        public string ShortDatePattern { get; set; }
        public string LongDatePattern { get; set; }
        public string ShortTimePattern { get; set; }
        public string LongTimePattern { get; set; }
        public string NumberDecimalSeparator { get; set; }
        public string NumberGroupSeparator { get; set; }
    }
}

using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    /// <summary>
    /// Culture formatting settings. Only Id is reset, and the pattern strings stay null until they
    /// are set.
    /// </summary>
    [Serializable]
    public class DtoCountryDisplayFormat : DtoBase
    {
        public DtoCountryDisplayFormat() => Initialise();

        void Initialise()
        {
            Id = 0;
        }
        /// <summary>
        /// This Id is used to identify this set of culture display settings.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// This English Description is used to determine what the culture is.
        /// </summary>
        public string EnglishName { get; set; }
        /// <summary>
        /// This will be a translated version of the EnglishName but is effectively the culture name.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// This determines how dates are formatted in Short mode.
        /// </summary>
        public string ShortDatePattern { get; set; }
        /// <summary>
        /// This determines how dates are formatted in Long mode.
        /// </summary>
        public string LongDatePattern { get; set; }
        /// <summary>
        /// This determines how times are formatted in ShortTime mode.
        /// </summary>
        public string ShortTimePattern { get; set; }
        /// <summary>
        /// This determines how times are formatted in LongTime mode.
        /// </summary>
        public string LongTimePattern { get; set; }
        /// <summary>
        /// This determines the character which separates the Decimal part
        /// of numbers in this culture.
        /// </summary>
        public string NumberDecimalSeparator { get; set; }
        /// <summary>
        /// This determines the character which separates the Integer part
        /// of numbers in this culture.
        /// </summary>
        public string NumberGroupSeparator { get; set; }
    }
}

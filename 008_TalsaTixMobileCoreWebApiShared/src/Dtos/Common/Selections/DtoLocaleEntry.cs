/*
 * Describes one locale by id, name and short name, with the number, date and time pattern strings
 * a client can apply when formatting values.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoLocaleEntry : DtoBase
    {
        public DtoLocaleEntry()
        {
            Initialise();
        }

        /// <summary>
        /// Empty, although the constructor calls it. Every property keeps its default, so the
        /// strings are null and Id is zero.
        /// </summary>
        private void Initialise()
        {
        }

        #region Locales
        //Using the same values as .Net
        public Int32 Id { get; set; } //Currently set as CultureEnumId
        public String Name { get; set; } //culture-identifier or culture-code
        public String ShortName { get; set; } //Iso2

        public String PositiveNumberPattern { get; set; }
        public String NegativeNumberPattern { get; set; }
        public String MonthDayPattern { get; set; }
        public String YearMonthPattern { get; set; }
        public String LongDatePattern { get; set; }
        public String LongTimePattern { get; set; }
        public String ShortDatePattern { get; set; }
        public String ShortTimePattern { get; set; }
        public String FullDateTimePattern { get; set; }
        #endregion
    }
}

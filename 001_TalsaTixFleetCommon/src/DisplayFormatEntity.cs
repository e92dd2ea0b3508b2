/*
 * Plain settable properties with no logic; nothing here checks or applies the pattern strings, so
 * their format is whatever the code that fills and reads them uses.
 */
namespace TalsaTix.Fleet.Common
{
    /// <summary>
    /// Locale display format (number, date and time patterns); Selected is screen state.
    /// </summary>
    public class DisplayFormatEntity
    {
        /// <summary>
        /// Id is an int, where the country and config group rows use string ids.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string PositiveNumberPattern { get; set; }
        public string NegativeNumberPattern { get; set; }
        public string MonthDayPattern { get; set; }
        public string YearMonthPattern { get; set; }
        public string LongDatePattern { get; set; }
        public string LongTimePattern { get; set; }
        public string ShortDatePattern { get; set; }
        public string ShortTimePattern { get; set; }
        public string FullDateTimePattern { get; set; }
        public bool Selected { get; set; }
    }
}

/*
 * Models a selectable dashboard date range and turns its date type into display text for a single
 * day or a span. SelectedDateDisplay calls the static formatter, which reads the clock on each
 * call, so the text follows the current day.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;

namespace TalsaTix.Fleet.Common.Models
{
    public class DashboardDateSelectionEntity
    {
        private const string DateFormat = "dd MMMM yyyy";

        public string Name { get; set; }
        public CoreEnums.SelectedDateType DateType { get; set; }
        public bool Selected { get; set; }

        public string SelectedDateDisplay => GetSelectedDateDisplayText(DateType);

        public static string GetSelectedDateDisplayText(CoreEnums.SelectedDateType dateType)
        {
            if (dateType == CoreEnums.SelectedDateType.Today)
            {
                return DateTime.Today.ToString(DateFormat);
            }
            if (dateType == CoreEnums.SelectedDateType.Yesterday)
            {
                return DateTime.Today.AddDays(-1).ToString(DateFormat);
            }
            if (dateType == CoreEnums.SelectedDateType.Week)
            {
                // StartOfWeek with Sunday gives the latest Sunday at or before now, e.g. on a
                // Wednesday (3) it steps back 3 days.
                var weekStart = StartOfWeek(DateTime.Now, DayOfWeek.Sunday);

                if (DateTime.Now.DayOfWeek == DayOfWeek.Sunday)
                    weekStart = DateTime.Today;

                // The span runs six days before that Sunday up to it, Monday through Sunday.
                return GetCorrectDateString(weekStart.AddDays(-6), weekStart);

            }
            if (dateType == CoreEnums.SelectedDateType.Yesterdays7Days)
            {
                // Seven whole days ending yesterday.
                return GetCorrectDateString(DateTime.Today.AddDays(-7), DateTime.Today.AddDays(-1));
            }

            // Any other date type yields empty text.
            return string.Empty;
        }

        private static string GetCorrectDateString(DateTime start, DateTime end)
        {
            // Only Month is compared; within one month the start shows just its unpadded day, as
            // "3 - 09 <month> <year>".
            return start.Month != end.Month ?
                $"{start:dd MMMM yyyy} - {end:dd MMMM yyyy}" :
                $"{start.Day} - {end:dd MMMM yyyy}";
        }

        // ReSharper disable once InconsistentNaming
        private static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek)
        {
            // Adding 7 keeps the difference non-negative before the modulo, e.g. Sunday (0) as day
            // and start gives 0.
            var diff = (7 + (int)dt.DayOfWeek - (int)startOfWeek) % 7;
            return dt.AddDays(-1 * diff).Date;
        }
    }
}

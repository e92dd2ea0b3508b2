/*
 * Holds one point of an average-trip graph: rank, average and total values with a unit, a trip
 * count, the day range and the parts used to display it.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using System;

namespace TalsaTix.Fleet.Common.Models
{
    public class DashboardAverageTripGraphEntity
    {
        public long Id { get; set; }

        public string Description { get; set; }
        public int Rank { get; set; }
        public string RankIndicator { get; set; }
        public double AverageValue { get; set; }
        public double TotalValue { get; set; }
        public string Unit { get; set; }
        public double NumberOfTrips { get; set; }
        public ModelZonedDateTime DayStart { get; set; }
        public ModelZonedDateTime DayEnd { get; set; }
        public string DayOfWeek { get; set; }
        public ModelTimeParts DurationDisplay { get; set; }
        public ModelDateTimeParts DayOfWeekDisplay { get; set; }
        public string DateLabelText { 
            get {
                // Returns empty when DayOfWeek is null, blank, or shorter than three characters
                // after trimming. Otherwise it takes the first three characters and appends the
                // display day and month, so "Monday" starts the label with "Mon". DayOfWeekDisplay
                // is read on that path without a null check.
                if (string.IsNullOrWhiteSpace(DayOfWeek) || DayOfWeek.Trim().Length < 3) return string.Empty;
                else return $"{DayOfWeek.Substring(0, 3)} {DayOfWeekDisplay.Day} {DayOfWeekDisplay.Month}";
            } 
        }

    }
}

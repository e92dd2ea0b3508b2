/*
 * Per-period trip-distance figures: average and total distance, trip count, a zoned start and end,
 * and the day of week. The day of week is carried twice, as a plain string and as date-time parts,
 * and nothing here keeps the two in step.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDistance : DtoBase
    {
        public DtoDistance AverageDistance { get; set; }
        public DtoDistance TotalDistance { get; set; }
        public int NumberOfTrips { get; set; }
        public DtoZonedDateTime StartDate { get; set; }
        public DtoZonedDateTime EndDate { get; set; }
        public string DayOfWeek { get; set; }
        public DtoDateTimeParts DayOfWeekDisplay { get; set; }
        public int Order { get; set; }
    }
}

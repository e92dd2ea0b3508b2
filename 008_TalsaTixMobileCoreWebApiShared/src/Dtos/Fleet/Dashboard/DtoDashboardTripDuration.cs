/*
 * Per-period trip duration: average and total as doubles, the average also as time parts for
 * display, a zoned start and end, and the day of week. The double and its display parts are
 * separate properties, so changing one does not update the other, and this type does not fix the
 * unit of the doubles.
 */
using System;

using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDuration : DtoBase
    {
        public double AverageDuration { get; set; }
        public DtoTimeParts AverageDurationDisplay { get; set; }

        public double TotalDuration { get; set; }
        public DtoZonedDateTime StartDate { get; set; }
        public DtoZonedDateTime EndDate { get; set; }
        public string DayOfWeek { get; set; }
        public DtoDateTimeParts DayOfWeekDisplay { get; set; }
        public int Order { get; set; }
    }
}

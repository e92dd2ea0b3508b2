/*
 * Time trigger for a reminder: the interval in whole months, the next due point as a zoned
 * date-time, and the warning interval in whole weeks, so the two intervals use different units.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder
{
    [Serializable]
    public class DtoReminderDurationRule : DtoBase
    {
        public int IntervalMonths { get; set; }
        public DtoZonedDateTime NextDueDuration { get; set; }
        public int WarningIntervalWeeks { get; set; }
    }
}

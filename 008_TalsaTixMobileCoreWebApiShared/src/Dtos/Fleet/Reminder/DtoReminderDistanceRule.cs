/*
 * Distance trigger for a reminder: the repeat interval, the next due distance and the warning
 * interval, all held as distance values.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Reminder
{
    [Serializable]
    public class DtoReminderDistanceRule : DtoBase
    {
        public DtoDistance IntervalDistance { get; set; }
        public DtoDistance NextDueDistance { get; set; }
        public DtoDistance WarningIntervalDistance { get; set; }
    }
}

/*
 * Gives a time-based reminder rule: a repeat interval in months, the next due zoned date, and a
 * warning lead in weeks.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder
{
    public class ModelReminderDurationRule : ModelBase
    {
        public int IntervalMonths { get; set; }

        public ModelZonedDateTime NextDueDuration { get; set; }
        
        public int WarningIntervalWeeks { get; set; }
    }
}

/*
 * Gives a distance-based reminder rule as three ModelDistance values: the repeat interval, the
 * next due distance and the warning interval.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Reminder
{
    public class ModelReminderDistanceRule : ModelBase
    {
        public ModelDistance IntervalDistance { get; set; }

        public ModelDistance NextDueDistance { get; set; }

        public ModelDistance WarningIntervalDistance { get; set; }
    }
}

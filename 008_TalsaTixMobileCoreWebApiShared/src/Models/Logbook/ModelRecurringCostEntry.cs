/*
 * Holds a recurring cost's schedule: the date it recurs until, when it was last populated, and an
 * end-of-month flag.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook
{
    [Serializable]
    public class ModelRecurringCostEntry : ModelBase
    {
        public long Id { get; set; }
        public DateTime RecurringUntil { get; set; }
        public DateTime LastPopulated { get; set; }
        public bool EndOfTheMonth { get; set; }
    }
}

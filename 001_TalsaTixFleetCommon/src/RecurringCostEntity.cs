/*
 * Holds a recurring cost's id, end-of-month flag, last populated time and the date it recurs
 * until.
 */
using System;

namespace TalsaTix.Fleet.Common
{
    public class RecurringCostEntity
    {
        public bool EndOfTheMonth { get; set; }
        public long Id { get; set; }
        public DateTime LastPopulated { get; set; }
        public DateTime RecurringUntil { get; set; }
    }
}

/*
 * Describes a recurring cost's schedule. Its DateTime fields are not nullable, so unset values are
 * DateTime.MinValue.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Logbook
{
    [Serializable]
    public class DtoRecurringCostEntry : DtoBase
    {
        public long Id { get; set; }
        public DateTime RecurringUntil { get; set; }
        public DateTime LastPopulated { get; set; }
        public Boolean EndOfTheMonth { get; set; }
    }
}

/*
 * One ranked entity row for an event type: entity id and description, event id, three counts and a
 * rank with a text indicator. The counts are independent ints, and nothing here keeps
 * TotalEventCount equal to EventCount plus OtherEventCount.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardDrivingEventTypeDetail : DtoBase
    {
        public long EntityId { get; set; }
        public string EntityDescription { get; set; }
        public long EventId { get; set; }
        public int EventCount { get; set; }
        public int TotalEventCount { get; set; }
        public int OtherEventCount { get; set; }
        public int Rank { get; set; }
        public string RankIndicator { get; set; }
        public int Order { get; set; }
    }
}

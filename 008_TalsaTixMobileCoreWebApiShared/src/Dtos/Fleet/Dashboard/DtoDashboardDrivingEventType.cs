/*
 * Per-event-type tally for the dashboard: a count against an event type id and name, with an Order
 * value that this type never sorts by.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardDrivingEventType : DtoBase
    {
        public int Count { get; set; }
        public long EventTypeId { get; set; }
        public string EventTypeName { get; set; }
        public int Order { get; set; }
    }
}

/*
 * One row of a driving-event export: the asset and system user involved, a zoned timestamp, a
 * location, and the event's type, value, unit and road speed limit.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardDrivingEventExport : DtoBase
    {
        public string AssetDescription { get; set; }
        public string SystemUser { get; set; }
        public DtoZonedDateTime DateTime { get; set; }
        public string Location { get; set; }

        public string EventType { get; set; }
        /// <summary>
        /// Value, unit and speed limit are strings, so any number formatting happens before they
        /// are assigned, and nothing here parses them back.
        /// </summary>
        public string EventValue { get; set; }
        public string EventValueUnit { get; set; }
        public string RoadSpeedLimit { get; set; }

        public int Order { get; set; }
    }
}

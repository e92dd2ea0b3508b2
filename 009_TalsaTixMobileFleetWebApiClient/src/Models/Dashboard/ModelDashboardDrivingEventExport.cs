/*
 * Holds driving-event data for an export. Each row has an asset, a user, a zoned time, a location,
 * an event type and an optional value with its unit and road speed limit. The collection wraps the
 * rows with an organisation, site names and a start and end date range.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard
{
    public class ModelDashboardDrivingEventExport : ModelBase
    {
        public string AssetDescription { get; set; }

        public string SystemUser { get; set; }

        public ModelZonedDateTime DateTime { get; set; }

        public string Location { get; set; }

        public string EventType { get; set; }

        // If Event for Speedtype
        public string EventValue { get; set; }

        public string EventValueUnit { get; set; }

        // If Event for Speedtype
        public string RoadSpeedLimit { get; set; }
        
    }

    public class ModelDashboardDrivingEventExportCollection : ModelBase
    {
        public ModelDashboardDrivingEventExportCollection()
        {
            // Both lists start empty, so a new collection has zero rows and zero site names rather
            // than null. The setters are public, so callers can still replace either list,
            // including with null.
            ItemCollection = new List<ModelDashboardDrivingEventExport>();
            SiteNameCollection = new List<string>();
        }

        public IList<ModelDashboardDrivingEventExport> ItemCollection { get; set; }

        public string Organisation { get; set; }

        /// <summary>
        /// Typed as IEnumerable, so callers can read site names through this property but cannot
        /// add to them without replacing the whole sequence.
        /// </summary>
        public IEnumerable<string> SiteNameCollection { get; set; }

        public ModelDateTimeParts DateRangeStart { get; set; }

        public ModelDateTimeParts DateRangeEnd { get; set; }
    }
}

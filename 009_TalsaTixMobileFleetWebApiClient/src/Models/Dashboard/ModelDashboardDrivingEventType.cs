/*
 * Holds dashboard counts of driving events. There is one item per event type with its count and
 * display order, and one detail row per entity with event counts, a rank and a rank indicator.
 * Each kind is wrapped in a collection class whose list starts empty.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Dashboard
{
    public class ModelDashboardDrivingEventType : ModelBase
    {
        public int Count { get; set; }

        public long EventTypeId { get; set; }

        public string EventTypeName { get; set; }

        public int Order { get; set; }
    }

    public class ModelDashboardDrivingEventTypeCollection : ModelBase
    {
        public ModelDashboardDrivingEventTypeCollection()
        {
            // Starting with an empty list lets callers add items or iterate without a null check.
            ItemCollection = new List<ModelDashboardDrivingEventType>();
        }

        public IList<ModelDashboardDrivingEventType> ItemCollection { get; set; }
    }


    public class ModelDashboardDrivingEventTypeDetail : ModelBase
    {
        public long EntityId { get; set; }

        public string EntityDescription { get; set; }

        public long EventId { get; set; }

        public int EventCount { get; set; }

        /// <summary>
        /// Nothing in this class ties TotalEventCount to EventCount plus OtherEventCount; any
        /// relation between them is set by whoever fills the object.
        /// </summary>
        public int TotalEventCount { get; set; }

        public int OtherEventCount { get; set; }

        public int Rank { get; set; }

        public string RankIndicator { get; set; }
    }

    public class ModelDashboardDrivingEventTypeDetailCollection : ModelBase
    {
        public ModelDashboardDrivingEventTypeDetailCollection()
        {
            ItemCollection = new List<ModelDashboardDrivingEventTypeDetail>();
        }

        public IList<ModelDashboardDrivingEventTypeDetail> ItemCollection { get; set; }
    }
}

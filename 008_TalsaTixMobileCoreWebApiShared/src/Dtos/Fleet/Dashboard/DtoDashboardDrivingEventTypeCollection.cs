/*
 * Holds a list of event-type tallies. The constructor sets it to an empty List so callers can add
 * at once, but the public setter can replace it with null.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardDrivingEventTypeCollection : DtoBase
    {
        public DtoDashboardDrivingEventTypeCollection()
        {
            ItemCollection = new List<DtoDashboardDrivingEventType>();
        } 

        public IList<DtoDashboardDrivingEventType> ItemCollection { get; set; }
    }
}

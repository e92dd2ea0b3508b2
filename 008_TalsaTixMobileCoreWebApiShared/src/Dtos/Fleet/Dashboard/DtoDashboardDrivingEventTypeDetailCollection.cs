/*
 * Holds the ranked event-type detail rows in a list that the constructor starts empty; the public
 * setter can still replace it.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardDrivingEventTypeDetailCollection : DtoBase
    {
        public DtoDashboardDrivingEventTypeDetailCollection()
        {
            ItemCollection = new List<DtoDashboardDrivingEventTypeDetail>();
        } 

        public IList<DtoDashboardDrivingEventTypeDetail> ItemCollection { get; set; }
    }
}

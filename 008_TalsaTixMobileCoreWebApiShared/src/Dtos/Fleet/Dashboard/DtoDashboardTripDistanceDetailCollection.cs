/*
 * Ranked distance rows with the organisation and site names they belong to. Both lists start
 * empty, and unlike the export wrappers this type carries no date range.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDistanceDetailCollection : DtoBase
    {
        public DtoDashboardTripDistanceDetailCollection()
        {
            ItemCollection = new List<DtoDashboardTripDistanceDetail>();
            SiteNameCollection = new List<string>();
        }

        public List<DtoDashboardTripDistanceDetail> ItemCollection { get; set; }
        public string Organisation { get; set; }
        public List<string> SiteNameCollection { get; set; }
    }
}

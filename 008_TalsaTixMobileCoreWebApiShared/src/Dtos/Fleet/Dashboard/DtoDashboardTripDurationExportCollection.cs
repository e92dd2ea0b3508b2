/*
 * Wraps trip-duration export rows with the organisation, site names and a date range. Both lists
 * start empty in the constructor, while the range properties stay at their default until set.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDurationExportCollection : DtoBase
    {
        public DtoDashboardTripDurationExportCollection()
        {
            ItemCollection = new List<DtoDashboardTripDurationExport>();
            SiteNameCollection = new List<string>();
        }

        public List<DtoDashboardTripDurationExport> ItemCollection { get; set; }
        public string Organisation { get; set; }
        public List<string> SiteNameCollection { get; set; }

        public DtoDateTimeParts DateRangeStart { get; set; }
        public DtoDateTimeParts DateRangeEnd { get; set; }
    }
}

/*
 * Wraps trip-distance export rows with the organisation, site names and a date range. The
 * constructor creates both lists empty, so a report with no trips or sites serialises empty
 * collections rather than null, unless a setter replaces them.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDistanceExportCollection : DtoBase
    {
        public DtoDashboardTripDistanceExportCollection()
        {
            ItemCollection = new List<DtoDashboardTripDistanceExport>();
            SiteNameCollection = new List<string>();
        }

        public List<DtoDashboardTripDistanceExport> ItemCollection { get; set; }
        public string Organisation { get; set; }
        public List<string> SiteNameCollection { get; set; }

        public DtoDateTimeParts DateRangeStart { get; set; }
        public DtoDateTimeParts DateRangeEnd { get; set; }
    }
}

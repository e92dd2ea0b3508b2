/*
 * Wraps a driving-event export: the rows, plus the organisation, site names and date range they
 * cover. The constructor starts both collections empty, so a new instance can be filled or
 * serialised without null checks. The public setters can still replace either collection, null
 * included.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardDrivingEventExportCollection : DtoBase
    {
        public DtoDashboardDrivingEventExportCollection()
        {
            ItemCollection = new List<DtoDashboardDrivingEventExport>();
            SiteNameCollection = new List<string>();
        }

        public IList<DtoDashboardDrivingEventExport> ItemCollection { get; set; }
        public string Organisation { get; set; }
        /// <summary>
        /// Typed as IEnumerable, so sites cannot be appended through this property; the other
        /// export wrappers use List&lt;string&gt;.
        /// </summary>
        public IEnumerable<string> SiteNameCollection { get; set; }

        public DtoDateTimeParts DateRangeStart { get; set; }
        public DtoDateTimeParts DateRangeEnd { get; set; }
    }
}

/*
 * List of trip-duration periods plus their date range. The constructor starts only the list; the
 * two range properties keep their default until assigned.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDurationCollection : DtoBase
    {
        public DtoDashboardTripDurationCollection()
        {
            ItemCollection = new List<DtoDashboardTripDuration>();
        }

        public List<DtoDashboardTripDuration> ItemCollection { get; set; }

        public DtoDateTimeParts DateRangeStart { get; set; }
        public DtoDateTimeParts DateRangeEnd { get; set; }
    }
}

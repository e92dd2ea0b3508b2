/*
 * List of trip-distance periods plus the date range they span; the constructor starts the list
 * empty. DateRangeStart and DateRangeEnd are not set there, so they keep their default until
 * assigned.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDistanceCollection : DtoBase
    {
        public DtoDashboardTripDistanceCollection()
        {
            ItemCollection = new List<DtoDashboardTripDistance>();
        }

        public List<DtoDashboardTripDistance> ItemCollection { get; set; }

        public DtoDateTimeParts DateRangeStart { get; set; }
        public DtoDateTimeParts DateRangeEnd { get; set; }
    }
}

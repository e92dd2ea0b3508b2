/*
 * Holds the ranked duration rows in a list that the constructor starts empty; the setter can
 * replace it.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDurationDetailCollection : DtoBase
    {
        public DtoDashboardTripDurationDetailCollection()
        {
            ItemCollection = new List<DtoDashboardTripDurationDetail>();
        }

        public List<DtoDashboardTripDurationDetail> ItemCollection { get; set; }
    }
}

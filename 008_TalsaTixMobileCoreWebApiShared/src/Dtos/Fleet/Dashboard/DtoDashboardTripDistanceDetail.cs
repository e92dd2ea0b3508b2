/*
 * Ranked per-entity total distance over a zoned start and end. Rank is a short here while the
 * driving-event detail uses int, so a rank above 32767 does not fit.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDistanceDetail : DtoBase
    {
        public long EntityId { get; set; }
        public string EntityDescription { get; set; }
        public DtoDistance TotalDistance { get; set; }
        public DtoZonedDateTime StartDate { get; set; }
        public DtoZonedDateTime EndDate { get; set; }
        public short Rank { get; set; }
        public string RankIndicator { get; set; }
        public int Order { get; set; }
    }
}

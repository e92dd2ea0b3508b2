/*
 * Ranked per-entity duration: TotalDuration as a double and again as time parts, a zoned start and
 * end, a short rank with its indicator, and an order value. The two forms of the duration are
 * filled independently.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDurationDetail : DtoBase
    {
        public long EntityId { get; set; }
        public string EntityDescription { get; set; }
        public double TotalDuration { get; set; }
        public DtoTimeParts TotalDurationDisplay { get; set; }
        public DtoZonedDateTime StartDate { get; set; }
        public DtoZonedDateTime EndDate { get; set; }
        public short Rank { get; set; }
        public string RankIndicator { get; set; }
        public int Order { get; set; }
    }
}

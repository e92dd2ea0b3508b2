/*
 * Dashboard collection request that filters by sites, entity type, event type and a date choice,
 * with optional explicit start and end dates.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos.Dashboard
{
    public sealed class DtoReqDashboardGetCollection : DtoRequestBase
    {
        /// <summary>
        /// Defaults are asset entities, event type 0, no sites and today. StartDate and EndDate are
        /// not set here, so they stay null.
        /// </summary>
        public DtoReqDashboardGetCollection()
        {
            EntityType = EntityType.Asset;
            EventTypeId = 0;
            SiteIdCollection = new List<long>();
            SelectedDate = SelectedDateType.Today;
        }

        public IEnumerable<long> SiteIdCollection { get; set; }

        public SelectedDateType SelectedDate { get; set; }

        public EntityType EntityType { get; set; }

        public long EventTypeId { get; set; }

        public DtoZonedDateTime StartDate { get; set; }

        public DtoZonedDateTime EndDate { get; set; }

        public override string GetParameters()
        {
            // Only OrgId is logged; none of the filter fields appear in the parameter text.
            return base.GetParameters() ?? "";
        }
    }
}

/*
 * One exported trip for the duration report: asset, user, and a zoned start and end with their
 * locations. TripDuration is a string, so the row carries already-formatted text that cannot be
 * summed without parsing it back.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDurationExport : DtoBase
    {
        public string AssetDescription { get; set; }
        public string SystemUser { get; set; }
        public DtoZonedDateTime TripStart { get; set; }
        public string TripStartLocation { get; set; }
        public DtoZonedDateTime TripEnd { get; set; }
        public string TripEndLocation { get; set; }

        public string TripDuration { get; set; }
        public int Order { get; set; }
    }
}

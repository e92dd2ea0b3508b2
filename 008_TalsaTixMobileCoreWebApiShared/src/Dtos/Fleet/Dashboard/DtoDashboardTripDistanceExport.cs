/*
 * One exported trip: asset and system user, a zoned start and end each with a location string, and
 * the trip distance. Unlike the duration export, the distance stays a structured value rather than
 * text.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Dashboard
{
    [Serializable]
    public class DtoDashboardTripDistanceExport : DtoBase
    {
        public string AssetDescription { get; set; }
        public string SystemUser { get; set; }
        public DtoZonedDateTime TripStart { get; set; }
        public string TripStartLocation { get; set; }
        public DtoZonedDateTime TripEnd { get; set; }
        public string TripEndLocation { get; set; }
        public DtoDistance TripDistance { get; set; }
        public int Order { get; set; }
    }
}

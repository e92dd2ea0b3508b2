/*
 * Six decimal driving scores for a trip, embedded as TripScores in DtoTrip and DtoSubTrip; each
 * defaults to 0, and no range is enforced.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoTripScores : DtoBase
    {
	    public DtoTripScores()
	    {
	    }
        public decimal SpeedScore { get; set; }
        public decimal BrakeScore { get; set; }
        public decimal AccelerationScore { get; set; }
        public decimal RpmScore { get; set; }
        public decimal GreenbandScore { get; set; }
        public decimal ExcessiveIdleScore { get; set; }
    }
}

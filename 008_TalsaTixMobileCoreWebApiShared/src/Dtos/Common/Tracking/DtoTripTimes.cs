/*
 * Eight int counters of time spent in trip conditions such as idling and over-speed, embedded as
 * TripTimes in DtoTrip and DtoSubTrip; each one starts at 0.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoTripTimes : DtoBase
    {
        public DtoTripTimes()
        {
        }
        public int ExcessiveIdle { get; set; }
        public int Greenband { get; set; }
        public int HarshAcceleration { get; set; }
        public int HarshDeceleration { get; set; }
        public int Idle { get; set; }
        public int OverRev { get; set; }
        public int OverSpeed { get; set; }
        public int Standing { get; set; }
    }
}

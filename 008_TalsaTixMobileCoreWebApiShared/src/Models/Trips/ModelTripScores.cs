/*
 * Holds six decimal scores for a trip, covering speed, braking, acceleration, revs, greenband and
 * excessive idling. No range is enforced on any of them.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelTripScores : DtoBase
    {
        public ModelTripScores()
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

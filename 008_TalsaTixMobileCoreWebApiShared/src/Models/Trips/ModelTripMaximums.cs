/*
 * Holds one trip's peak speed, deceleration, acceleration and revs as decimals, with DtoBase as
 * its base.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelTripMaximums : DtoBase
    {
        public ModelTripMaximums()
        {
        }

        public decimal MaxSpeed { get; set; }
        public decimal MaxDecceleration { get; set; }
        public decimal MaxAcceleration { get; set; }
        public decimal MaxRpm { get; set; }
    }
}

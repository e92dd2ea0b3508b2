/*
 * Holds eight integer values for a trip, one for each driving condition such as idle, over-speed,
 * over-rev and harsh deceleration. No unit is fixed here.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelTripTimes : DtoBase
    {
        public ModelTripTimes()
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

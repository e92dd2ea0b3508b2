/*
 * Peak speed, deceleration, acceleration and RPM values for a trip, held as decimals that default
 * to 0; no units are fixed here.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoTripMaximums : DtoBase
    {
        public DtoTripMaximums()
        {
        }
        public decimal MaxSpeed { get; set; }
        public decimal MaxDecceleration { get; set; }
        public decimal MaxAcceleration { get; set; }
        public decimal MaxRpm { get; set; }
    }
}

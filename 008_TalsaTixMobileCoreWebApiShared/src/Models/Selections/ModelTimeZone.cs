/*
 * A time zone with an Offset held as a TimeSpan, names, a TimeZoneId and a daylight-saving flag.
 * Initialise is empty, so Offset starts at TimeSpan.Zero and the strings start null.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelTimeZone : ModelBase
    {
        public ModelTimeZone()
        {
            Initialise();
        }

        private void Initialise()
        {            
        }

        public TimeSpan Offset { get; set; }
        public string Name { get; set; }
        public bool InDayLightSavingsTime { get; set; }
        public string TimeZoneId { get; set; }
        public string ShortName { get; set; }
    }
}

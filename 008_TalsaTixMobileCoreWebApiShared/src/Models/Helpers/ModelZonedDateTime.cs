/*
 * Holds one moment as a local and a UTC DateTime, several preformatted strings and time zone
 * names. Only DateTimeUtc gets a value when an instance is created.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelZonedDateTime : ModelBase
    {
        public ModelZonedDateTime()
        {
            // Stamps the creation time in UTC. DateTime and all the strings keep their default
            // values until they are set.
            DateTimeUtc = DateTime.UtcNow;
        }

        public DateTime DateTime { get; set; }
        public DateTime DateTimeUtc { get; set; }
        public string DateTimeString { get; set; }
        public string DateTimeString12Hr { get; set; }
        public string UtcDateTimeString { get; set; }
        public string IsoDateTimeString { get; set; }
        public string TimeZoneName { get; set; }
        public string LocalName { get; set; }
        public string TimeZoneShortCode { get; set; }
        public string UtcIsoDateTimeString { get; set; }
    }
}

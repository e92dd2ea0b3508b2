/*
 * Carries one moment as local and UTC DateTime values, several preformatted strings, and time zone
 * names. The class never derives one field from another, so each field holds only what the sender
 * set.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoZonedDateTime : DtoBase
    {
        public const String DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Uses hh and tt, so the hour runs from 1 to 12 with an AM or PM designator.
        /// </summary>
        public const String DateTimeFormat12Hr = "yyyy-MM-dd hh:mm:ss tt";
        /// <summary>
        /// The zzz specifier appends the offset in hours and minutes directly after the seconds, as
        /// in 14:30:05+02:00.
        /// </summary>
        public const String DateTimeFormatTimeZone = "yyyy-MM-dd HH:mm:sszzz";
        public const String DateTimeFormat12HrTimeZone = "yyyy-MM-dd hh:mm:ss ttzzz";

        public DtoZonedDateTime()
        {
            IsoDateTimeString = null;
            TimeZoneShortCode = null;
            UtcIsoDateTimeString = null;
        }

        /// <summary>
        /// Sets only the two ISO strings and the short code; the DateTime fields stay
        /// DateTime.MinValue.
        /// </summary>
        public DtoZonedDateTime(String isoDateTimeString, string utcIsoDateTimeString, string timeZoneShortCode)
        {
            IsoDateTimeString = isoDateTimeString;
            TimeZoneShortCode = timeZoneShortCode;
            UtcIsoDateTimeString = utcIsoDateTimeString;
        }

        public String TimeZoneName { get; set; }
        public String LocalName { get; set; }
        public String TimeZoneShortCode { get; set; }
        public DateTime DateTime{ get; set; }
        public String DateTimeString { get; set; }
        public String DateTimeString12Hr { get; set; }
        public String IsoDateTimeString { get; set; }
        public DateTime DateTimeUtc { get; set; }
        public String UtcDateTimeString { get; set; }
        public String UtcIsoDateTimeString { get; set; }
    }
}

/*
 * Describes one time zone by id, name, short name, offset text, and whether daylight saving is in
 * effect. The offset is held as text, not as a number.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoTimeZone : DtoBase
    {
        public DtoTimeZone()
        {
            Initialise();
        }

        private void Initialise()
        {
        }

        #region Properties

        public String Offset { get; set; }
        public String Name { get; set; }
        public Boolean InDayLightSavingsTime { get; set; }
        public String TimeZoneId { get; set; }
        public String ShortName { get; set; }

        #endregion

    }
}

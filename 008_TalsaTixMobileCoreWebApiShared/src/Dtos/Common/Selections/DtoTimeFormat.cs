/*
 * Describes a time format by string id, its format string and a description. Nothing is set on
 * construction, so all three start null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoTimeFormat : DtoBase
    {
        public DtoTimeFormat()
        {
            Initialise();
        }

        private void Initialise()
        {
        }

        #region Properties

        public String TimeFormatId { get; set; }
        public String FormatString { get; set; }
        public String Description { get; set; }

        #endregion
    }
}

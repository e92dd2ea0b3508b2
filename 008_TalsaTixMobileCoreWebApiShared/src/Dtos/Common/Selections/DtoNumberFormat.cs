/*
 * Describes a number format by string id, culture and description. The constructor's setup step is
 * empty, so all three start null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoNumberFormat : DtoBase
    {
        public DtoNumberFormat()
        {
            Initialise();
        }

        private void Initialise()
        {
        }

        #region Properties

        public String NumberFormatId { get; set; }
        public String Culture { get; set; }
        public String Description { get; set; }

        #endregion
    }
}

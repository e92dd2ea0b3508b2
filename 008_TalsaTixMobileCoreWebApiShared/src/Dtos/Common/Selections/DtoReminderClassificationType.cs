/*
 * A reminder classification id and name. Setup explicitly sets zero and null, which are already
 * the field defaults.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoReminderClassificationType : DtoBase
    {
        public DtoReminderClassificationType()
        {
            Initialise();
        }
        private void Initialise()
        {
            Id = 0;
            Name = null;
        }

        #region Properties

        public Int64 Id { get; set; }
        public String Name { get; set; }

        #endregion
    }
}

/*
 * A trip classification id and name, shaped like the reminder type but a separate class. Setup
 * sets zero and null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoTripClassificationType : DtoBase
    {
        public DtoTripClassificationType()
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

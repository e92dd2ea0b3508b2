/*
 * Holds a minimum and a maximum length, both zero on a new instance. Nothing here checks that the
 * minimum does not exceed the maximum.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoValidation : DtoBase
    {
        public DtoValidation()
        {
            MinimumLength = 0;
            MaximumLength = 0;
        }

        #region Properties

        public Int32 MinimumLength { get; set; }
        public Int32 MaximumLength { get; set; }
        #endregion
    }
}

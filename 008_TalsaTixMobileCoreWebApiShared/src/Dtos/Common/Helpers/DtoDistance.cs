/*
 * Distance counterpart of the other unit types. It has no members of its own, and each constructor
 * hands the value or text and the unit to the base.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoDistance : DtoUnitOfMeasure
    {
        public DtoDistance()
        {
        }

        public DtoDistance(Double? value, String unit) : base(value, unit)
        {
        }

        public DtoDistance(String stringValue, String unit) : base(stringValue, unit)
        {
        }
    }
}

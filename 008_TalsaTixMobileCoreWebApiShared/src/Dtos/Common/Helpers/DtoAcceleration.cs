/*
 * Adds no members to the unit-of-measure base. Its constructors pass a numeric or a text value,
 * plus a unit, straight through, which gives acceleration its own type.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoAcceleration : DtoUnitOfMeasure
    {
        public DtoAcceleration()
        {

        }

        public DtoAcceleration(Double? value, String unit) : base(value, unit)
        {

        }

        public DtoAcceleration(String stringValue, String unit) : base(stringValue, unit)
        {

        }
    }
}

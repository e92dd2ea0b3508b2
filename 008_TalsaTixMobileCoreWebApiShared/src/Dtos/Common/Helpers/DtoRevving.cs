/*
 * Another thin unit-of-measure subtype. Value, text and unit handling, including dropping infinite
 * values, all live in the base class.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoRevving : DtoUnitOfMeasure
    {
        public DtoRevving()
        {
        }

        public DtoRevving(Double? value, String unit) : base(value, unit)
        {
        }

        public DtoRevving(String stringValue, String unit) : base(stringValue, unit)
        {
        }
    }
}

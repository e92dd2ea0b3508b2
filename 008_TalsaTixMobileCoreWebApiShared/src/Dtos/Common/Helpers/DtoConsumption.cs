/*
 * Types a consumption figure as a unit of measure. All three constructors only forward to the
 * base, so parsing and the infinity rule come from there.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoConsumption : DtoUnitOfMeasure
    {
        public DtoConsumption()
        {
        }

        public DtoConsumption(Double? value, String unit) : base(value, unit)
        {
        }

        public DtoConsumption(String stringValue, String unit) : base(stringValue, unit)
        {
        }
    }
}

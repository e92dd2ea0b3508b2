/*
 * Speed as a unit of measure. It has no extra members, and every constructor defers to the
 * matching base constructor.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoSpeed : DtoUnitOfMeasure
    {
        public DtoSpeed()
        {
        }

        public DtoSpeed(Double? value, String unit) : base(value, unit)
        {
        }

        public DtoSpeed(String stringValue, String unit) : base(stringValue, unit)
        {
        }
    }
}

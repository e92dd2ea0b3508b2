/*
 * Volume as a unit-of-measure subtype, used for fuel purchase quantities. Both constructors
 * forward to the base without change.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoVolume : DtoUnitOfMeasure
    {
        public DtoVolume()
        {
        }

        public DtoVolume(Double? value, String unit) : base(value, unit)
        {
        }

        public DtoVolume(String stringValue, String unit) : base(stringValue, unit)
        {
        }
    }
}

/*
 * Gives odometer readings their own unit-of-measure type, used by fuel purchase entries. It
 * forwards both constructor forms to the base unchanged.
 */
using System;
using Newtonsoft.Json;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers
{
    [Serializable]
    public class DtoOdometer : DtoUnitOfMeasure
    {
        public DtoOdometer()
        {
        }

        public DtoOdometer(Double? value, String unit) : base(value, unit)
        {
        }

        public DtoOdometer(String stringValue, String unit) : base(stringValue, unit)
        {
        }
    }
}

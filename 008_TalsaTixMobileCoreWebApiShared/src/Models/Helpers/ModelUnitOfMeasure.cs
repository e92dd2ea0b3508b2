/*
 * Stores a measurement as a text value and a unit, and builds a display string that stays empty
 * whenever the value is missing.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers
{
    public class ModelUnitOfMeasure : ModelBase
    {
        public ModelUnitOfMeasure()
        {
        }

        public ModelUnitOfMeasure(double value, string unit)
        {
            Unit = unit;
            // The double is converted to text here, so Value is always a string.
            Value = value.ToNullString();
        }

        public string Unit { get; set; }
        public string Value { get; set; }
        
        public string DisplayValue
        {
            get
            {
                // A null, empty or blank Value gives an empty string even when Unit is set, so a
                // unit never shows on its own.
                if (string.IsNullOrWhiteSpace(Value))
                {
                    return string.Empty;
                }

                // Trim removes the trailing space left by a null or empty Unit. For example, Value
                // "12" with Unit null gives "12", and with Unit "km" gives "12 km".
                return $"{Value} {Unit}".Trim();
            }
        }

        public override string ToString()
        {
            return this.DisplayValue;
        }
    }
}

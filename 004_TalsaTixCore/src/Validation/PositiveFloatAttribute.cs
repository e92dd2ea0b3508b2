/*
 * Accepts a string that parses as a float strictly above zero. Null, empty and non-string values
 * fall to AllowNullOrEmpty, which is false by default.
 */
using System;
using System.Globalization;

namespace TalsaTix.Core.Validation
{
    public sealed class PositiveFloatAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidFloat(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid positive Float.";
            }
        }

        private static bool IsValidFloat(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            float d;
            // Zero and "-0" fail. "NaN" parses but compares false against 0, so it fails too.
            // NumberStyles.Any still admits whitespace, signs and exponents, so "1e-3" passes.
            return float.TryParse(value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out d) && d > 0;
        }
    }
}

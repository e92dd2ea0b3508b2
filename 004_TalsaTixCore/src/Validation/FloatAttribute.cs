/*
 * Accepts a string that parses as a float with invariant formatting. Null, empty and non-string
 * values fall to AllowNullOrEmpty, which is false by default.
 */
using System;
using System.Globalization;

namespace TalsaTix.Core.Validation
{
    public sealed class FloatAttribute : ValidatorAttribute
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
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Float.";
            }
        }

        private static bool IsValidFloat(string value)
        {
            float d;
            // NumberStyles.Any also accepts whitespace, signs, thousands separators and exponents,
            // so " 1,000.5e2 " passes.
            return float.TryParse(value, NumberStyles.Any, NumberFormatInfo.InvariantInfo, out d);
        }
    }
}

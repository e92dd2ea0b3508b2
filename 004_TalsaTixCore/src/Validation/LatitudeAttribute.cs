/*
 * Accepts a string that parses as a double within a fixed symmetric latitude range. Null, empty
 * and non-string values fall to AllowNullOrEmpty.
 */
using System;
using System.Globalization;

namespace TalsaTix.Core.Validation
{
    public sealed class LatitudeAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidLatitude(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Latitude.";
            }
        }

        private static bool IsValidLatitude(string value)
        {
            double d;
            // Parsing uses invariant culture with NumberStyles.Any, and both bounds are inclusive.
            // "85" passes, while "-90" lies below the lower bound and fails.
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) && (d >= -85.0511287798066 && d <= 85.0511287798066);
        }
    }
}

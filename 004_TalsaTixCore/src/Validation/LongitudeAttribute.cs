/*
 * Accepts a string that parses as a double within the longitude range. Null, empty and non-string
 * values fall to AllowNullOrEmpty.
 */
using System;
using System.Globalization;

namespace TalsaTix.Core.Validation
{
    public sealed class LongitudeAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidLongitude(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Longitude.";
            }
        }

        private static bool IsValidLongitude(string value)
        {
            double d;
            // Parsing uses invariant culture. The range is inclusive at both ends, so "180" and
            // "-180" pass but "180.5" fails.
            return double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) && (d >= -180d && d <= 180d);
        }
    }
}

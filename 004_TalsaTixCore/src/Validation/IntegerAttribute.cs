/*
 * Accepts a string that parses as a 32-bit int. Null, empty and non-string values fall to
 * AllowNullOrEmpty, which is false by default.
 */
using System;

namespace TalsaTix.Core.Validation
{
    public sealed class IntegerAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidInteger(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Integer.";
            }
        }

        private static bool IsValidInteger(string value)
        {
            int i;
            // Parsing uses the current culture and integer style. Surrounding whitespace and a
            // leading sign pass, but "1.0" and values beyond int.MaxValue fail.
            return int.TryParse(value, out i);
        }
    }
}

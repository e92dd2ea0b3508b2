/*
 * Accepts a string whose every character is numeric. Null, empty and non-string values fall to
 * AllowNullOrEmpty.
 */
using System;
using System.Linq;

namespace TalsaTix.Core.Validation
{
    public sealed class NumericAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidNumber(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Number.";
            }
        }

        private static bool IsValidNumber(string value)
        {
            // char.IsNumber admits any Unicode numeric character, including digits from other
            // scripts and symbols like '½'. It does not admit signs or decimal points, so "-1" and
            // "1.5" fail.
            return value.All(character => char.IsNumber(character));
        }
    }
}

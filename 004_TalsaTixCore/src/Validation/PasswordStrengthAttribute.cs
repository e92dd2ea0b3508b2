/*
 * Applies a fixed strength pattern to a string property. Null, empty and non-string values fall to
 * AllowNullOrEmpty.
 */
using System;
using System.Text.RegularExpressions;

namespace TalsaTix.Core.Validation
{
    public sealed class PasswordStrengthAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidPasswordStrength(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "have valid PasswordStrength.";
            }
        }

        private static bool IsValidPasswordStrength(string value)
        {
            // \A and \z bind the whole string. The lookaheads need at least one ASCII letter and
            // one digit. \S{8,} needs eight or more characters with no whitespace. "abcdefg1"
            // passes, while "abcdefgh" and "abc defg1" fail.
            return Regex.IsMatch(value, @"\A(?=\S*?[a-zA-Z])(?=\S*?[0-9])\S{8,}\z");
        }
    }
}

/*
 * Restricts a string property to a fixed character set. Null, empty and non-string values fall to
 * AllowNullOrEmpty.
 */
using System;
using System.Text.RegularExpressions;

namespace TalsaTix.Core.Validation
{
    public sealed class UsernameAllowedCharactersAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;
                
            return IsUsernameAllowedCharacters(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "have valid Username Characters.";
            }
        }

        private static bool IsUsernameAllowedCharacters(string value)
        {
            // Only lowercase ASCII letters, digits and underscore are allowed. "user_01" passes,
            // while "User" or "a-b" fails.
            return Regex.IsMatch(value, @"^[a-z0-9_]+$");
        }
    }
}

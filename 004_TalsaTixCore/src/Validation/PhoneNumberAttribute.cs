/*
 * Strips common formatting from a string and then requires an international-style number. Null,
 * empty and non-string values fall to AllowNullOrEmpty.
 */
using System;
using System.Text.RegularExpressions;

namespace TalsaTix.Core.Validation
{
    public sealed class PhoneNumberAttribute : ValidatorAttribute
    {
        public PhoneNumberAttribute()
        {
            MissingCountryCodeErrorMessage = "Invalid country code";
        }

        public bool AllowNullOrEmpty { get; set; }

        public string MissingCountryCodeErrorMessage { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            // clean up formatting
            s = s.Replace(" ", "")
                .Replace("-", "")
                .Replace("(0", "")
                .Replace("(", "")
                .Replace(")", "");

            // The cleanup removes "(0" before removing lone brackets. So "+44 (0)20 1234 5678"
            // becomes "+442012345678": a plus sign and 12 digits, which falls inside the accepted
            // range of 7 to 15 digits. A number without a leading plus fails.
            return IsValidPhoneNumber(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid PhoneNumber.";
            }
        }

        private static bool IsValidPhoneNumber(string value)
        {
            return Regex.IsMatch(value, @"^\+\d{7,15}$");
        }
    }
}

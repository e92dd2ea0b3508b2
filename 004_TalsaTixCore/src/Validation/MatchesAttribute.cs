/*
 * Checks a string property against a regular expression given to the constructor. Null, empty and
 * non-string values fall to AllowNullOrEmpty, which is false by default.
 */
using System;
using System.Text.RegularExpressions;

namespace TalsaTix.Core.Validation
{
    public sealed class MatchesAttribute : ValidatorAttribute
    {
        private readonly string _regularExpression;

        public bool AllowNullOrEmpty { get; set; }

        public MatchesAttribute(string regularExpression)
        {
            _regularExpression = regularExpression;
        }

        public string RegularExpression
        {
            get
            {
                return _regularExpression;
            }
        }

        public override bool IsValid(Type propertyType, object value)
        {
            // The local named regex holds the property value being tested, not the pattern.
            var regex = value as string;

            if (string.IsNullOrEmpty(regex))
                return AllowNullOrEmpty;

            // Regex.IsMatch succeeds on a match anywhere in the input. The pattern "[0-9]" accepts
            // "a1b" unless the pattern is anchored with ^ and $.
            return Regex.IsMatch(regex, _regularExpression);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "contain a value that matches the" +
                        " regular expression \"" + _regularExpression + "\".";
            }
        }
    }
}

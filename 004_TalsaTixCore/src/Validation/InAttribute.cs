/*
 * Accepts a value whose text form exactly matches one entry of the comma-separated list given to
 * the constructor.
 */
using System;
using System.Linq;

namespace TalsaTix.Core.Validation
{
    public sealed class InAttribute : ValidatorAttribute
    {
        private readonly string[] _allowedValues;

        public InAttribute(string allowedValues)
        {
            // Entries are not trimmed, so "a, b" holds " b" with its leading space.
            _allowedValues = allowedValues.Split(',');
        }

        public string AllowedValues
        {
            get
            {
                return string.Join(",", _allowedValues);
            }
        }

        public override bool IsValid(Type propertyType, object value)
        {
            // A null value becomes the literal text "null", so a list that contains null lets a
            // null value pass. Matching is ordinal and case-sensitive, so "A" is not found in
            // "a,b".
            string propertyValue = value == null ? "null" : value.ToString();
                
            return _allowedValues.Contains(propertyValue);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should contain a value that is in \"" + AllowedValues + "\".";
            }
        }
    }
}

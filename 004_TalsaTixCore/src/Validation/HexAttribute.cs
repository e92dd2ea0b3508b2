/*
 * Accepts a string made only of hexadecimal digits in either case. Null, empty and non-string
 * values fall to AllowNullOrEmpty.
 */
using System;
using System.Linq;

namespace TalsaTix.Core.Validation
{
    public sealed class HexAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidHex(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Hex.";
            }
        }

        private static bool IsValidHex(string value)
        {
            // Lowercasing first lets A to F pass. "0x1F" fails on the x. There is no even-length
            // rule, so "abc" passes.
            return value.ToLower().All(c => "0123456789abcdef".Contains(c));
        }
    }
}

using System;
using System.Collections;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Requires a string or sequence to hold at least MinLength characters or items. Unlike
    /// MaxLength, AllowNullOrEmpty stays false unless it is set.
    /// </summary>
    public sealed class MinLengthAttribute : ValidatorAttribute
    {
        public MinLengthAttribute(ulong minLength)
        {
            MinLength = minLength;
        }

        public bool AllowNullOrEmpty { get; set; }

        public ulong MinLength { get; private set; }

        public override bool IsValid(Type propertyType, object value)
        {
            if (value == null)
                return AllowNullOrEmpty;

            var s = value as string;
            if (s != null) {
                // An empty string is decided by AllowNullOrEmpty alone. With MinLength 0 and the
                // flag false, "" still fails.
                if (s.Length == 0)
                    return AllowNullOrEmpty;
                // With MinLength 5, "abc" has length 3 and fails, while "abcde" passes.
                return ((ulong)s.Length >= MinLength);
            }

            var enumerable = value as IEnumerable;
            if (enumerable != null) {
                ulong i = 0;
                
                foreach (var t in enumerable) {
                    ++i;
                }

                // An empty sequence follows the same flag rule as an empty string.
                if (i == 0)
                        return AllowNullOrEmpty;
                return (i >= MinLength);
            }
            
            // Any value that is neither a string nor a sequence, such as an int, fails.
            return false;
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "contain a value that has a minimum length of " + MinLength.ToString() + ".";
            }
        }
    }
}

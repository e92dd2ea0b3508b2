using System;
using System.Collections;

namespace TalsaTix.Core.Validation
{
    /// <summary>
    /// Limits a string's character count, or a sequence's item count, to MaxLength. Null passes by
    /// default because the constructor sets AllowNullOrEmpty to true.
    /// </summary>
    public sealed class MaxLengthAttribute : ValidatorAttribute
    {
        public MaxLengthAttribute(ulong maxLength)
        {
            AllowNullOrEmpty = true;
            MaxLength = maxLength;
        }

        public bool AllowNullOrEmpty { get; set; }

        public ulong MaxLength { get; private set; }

        public override bool IsValid(Type propertyType, object value)
        {
            if (value == null)
                return AllowNullOrEmpty;

            var s = value as string;
            if (s != null)
                return ((ulong)s.Length <= MaxLength);

            var enumerable = value as IEnumerable;
            if (enumerable != null) {
                ulong i = 0;
                
                // Counting walks the whole sequence, so a lazily produced one is fully evaluated.
                // With MaxLength 3, a four-item list fails.
                foreach (var t in enumerable) {
                    ++i;
                }
                
                return (i <= MaxLength);
            }
            
            // Values that are neither strings nor sequences, such as an int, always fail.
            return false;
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "contain a value that has a maximum length of " + MaxLength.ToString() + ".";
            }
        }
    }
}

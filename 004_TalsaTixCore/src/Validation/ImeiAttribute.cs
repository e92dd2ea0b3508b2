/*
 * Validates a 15-digit string as an IMEI using its Luhn checksum. Null, empty and non-string
 * values fall to AllowNullOrEmpty, which is false by default.
 */
using System;
using System.Globalization;

namespace TalsaTix.Core.Validation
{
    public sealed class ImeiAttribute : ValidatorAttribute
    {
        public bool AllowNullOrEmpty { get; set; }

        public override bool IsValid(Type propertyType, object value)
        {
            var s = value as string;

            if (string.IsNullOrEmpty(s))
                return AllowNullOrEmpty;

            return IsValidImei(s);
        }

        protected override string DefaultMessageSuffix
        {
            get
            {
                return "should " + (AllowNullOrEmpty ? "be null, empty, or " : string.Empty) + "be a valid Imei.";
            }
        }

        private static bool IsValidImei(string value)
        {
            // The length is checked before parsing, so 14 or 16 digits fail at once.
            if (value.Length != 15) {
                return false;
            }
            
            long l;
            // NumberStyles.None rejects a leading sign or surrounding whitespace, so only digits
            // reach int.Parse below.
            if (!long.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out l)) {
                return false;
            }
          
            // Digits at odd indexes are doubled, and any two-digit result is reduced by adding its
            // digits. For example, a 7 at index 1 becomes 14 and then 5. The check digit at index
            // 14 is never doubled.
            var l_luhn = new int[15];
            for (var i = 0; i < 15; i++) {
                l_luhn[i] = int.Parse(value.Substring(i, 1));
                if (i % 2 != 0) {
                    l_luhn[i] *= 2;
                }
          
                while (l_luhn[i] > 9) {
                    l_luhn[i] = (l_luhn[i] % 10) + (l_luhn[i] / 10);
                }
            }
          
            var l_sum = 0;
            for (var i = 0; i < 15; i++) {
                l_sum += l_luhn[i];
            }

            // The sum over all 15 digits, check digit included, must be a multiple of 10. A total
            // of 60 passes and 61 fails.
            if (l_sum % 10 == 0) {
                return true;
            }

            return false;
        }
    }
}

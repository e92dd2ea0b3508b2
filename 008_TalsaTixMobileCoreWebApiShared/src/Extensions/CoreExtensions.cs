using System;
using System.Globalization;
using System.Net;
using Newtonsoft.Json;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Extensions
{
    /// <summary>
    /// Conversions between the DTOs' numbers, bytes and images and the models' text forms. Numbers
    /// are written and read in the invariant culture; text that does not parse gives 0 or null.
    /// </summary>
    public static class CoreExtensions
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // Numbers to text: ToEmptyString gives "" for null, ToNullString gives null.
        public static string ToEmptyString(this long value) => value.ToString(Inv);
        public static string ToEmptyString(this int value) => value.ToString(Inv);
        public static string ToEmptyString(this long? value) => value?.ToString(Inv) ?? string.Empty;
        public static string ToEmptyString(this int? value) => value?.ToString(Inv) ?? string.Empty;
        public static string ToEmptyString(this short? value) => value?.ToString(Inv) ?? string.Empty;
        public static string ToEmptyString(this decimal value) => value.ToString(Inv);
        public static string ToNullString(this long value) => value.ToString(Inv);
        public static string ToNullString(this double value) => value.ToString(Inv);
        public static string ToNullString(this double? value) => value?.ToString(Inv);

        public static int ToHttpStatusCodeInt(this HttpStatusCode statusCode) => (int)statusCode;
        public static string ToHttpStatusCodeString(this int statusCode) => ((HttpStatusCode)statusCode).ToString();

        // Enums and booleans.
        public static T ByteToEnum<T>(this byte value) where T : struct, Enum => (T)Enum.ToObject(typeof(T), value);
        public static T StringToEnum<T>(this string value) where T : struct, Enum => Enum.Parse<T>(value, true);
        public static bool IsTrueString(this string value) => bool.TryParse(value?.Trim(), out var b) ? b : value?.Trim() == "1";
        public static string ToBooleanString(this bool value) => value ? "true" : "false";

        // Text to numbers.
        public static long ToLong(this string value) => long.TryParse(value, NumberStyles.Integer, Inv, out var v) ? v : 0;
        public static int ToInt(this string value) => int.TryParse(value, NumberStyles.Integer, Inv, out var v) ? v : 0;
        public static int? ToIntNullable(this string value) => int.TryParse(value, NumberStyles.Integer, Inv, out var v) ? v : null;
        public static decimal ToDecimal(this string value) => decimal.TryParse(value, NumberStyles.Number, Inv, out var v) ? v : 0;
        public static double ToDouble(this string value) => value.ToDoubleNullable() ?? 0;
        public static double? ToDoubleNullable(this string value) => double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, Inv, out var v) ? v : null;

        // Images travel as base64 text; an empty source keeps the value already held.
        public static string ToImageBase64String(this byte[] data, string current) => data is { Length: > 0 } ? Convert.ToBase64String(data) : current;
        public static byte[] ToImageByteArray(this string base64, byte[] current) => string.IsNullOrWhiteSpace(base64) ? current : Convert.FromBase64String(base64);

        /// <summary>
        /// The local clock reading held in DateTimeString ("yyyy-MM-dd HH:mm:ss"), or DateTime when
        /// that text is missing.
        /// </summary>
        public static DateTime ToDateTimeFromDateTimeString(this ModelZonedDateTime value)
        {
            if (value == null) return default;
            return DateTime.TryParseExact(value.DateTimeString, "yyyy-MM-dd HH:mm:ss", Inv, DateTimeStyles.None, out var d) ? d : value.DateTime;
        }

        /// <summary>
        /// A deep copy made through JSON.
        /// </summary>
        public static T CloneAnObject<T>(this T source) where T : class =>
            source == null ? null : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }
}

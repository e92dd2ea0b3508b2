using System.Globalization;

namespace ValroLio.VehicleInspection.Mobile.Extensions;

/// <summary>
/// Number conversions for typed readings; text that is not a number gives 0.
/// </summary>
public static class NumberExtensions
{
    public static decimal ToDecimal(this string value) =>
        decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out var result) ? result : 0;

    public static double ToDouble(this string value) =>
        double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result) ? result : 0;

    public static double ToDouble(this decimal value) => (double)value;

    public static double? ToNullable(this double value) => value;
}

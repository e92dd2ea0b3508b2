namespace TalsaTix.Core.Conversion;

/// <summary>
/// Converts a value between units of the same quantity, named by their symbols
/// (volume: l, gal, gal (US); distance: km, mi; weight: kg, lb; speed: km/h, mph).
/// </summary>
public static class Converter
{
    // Symbol -> (quantity, size of one unit in the quantity's base unit).
    private static readonly Dictionary<string, (string Quantity, double Factor)> Units = new(StringComparer.OrdinalIgnoreCase)
    {
        ["l"] = ("volume", 1d),
        ["gal"] = ("volume", 4.54609d),
        ["gal (US)"] = ("volume", 3.785411784d),
        ["km"] = ("distance", 1000d),
        ["mi"] = ("distance", 1609.344d),
        ["kg"] = ("weight", 1d),
        ["lb"] = ("weight", 0.45359237d),
        ["km/h"] = ("speed", 1d),
        ["mph"] = ("speed", 1.609344d),
    };

    public static double ConvertValue(double value, string fromUnit, string toUnit)
    {
        if (string.Equals(fromUnit, toUnit, StringComparison.OrdinalIgnoreCase))
            return value;

        if (fromUnit == null || toUnit == null || !Units.TryGetValue(fromUnit, out var from) || !Units.TryGetValue(toUnit, out var to)
            || from.Quantity != to.Quantity)
            throw new ArgumentException($"Cannot convert from '{fromUnit}' to '{toUnit}'.");

        return value * from.Factor / to.Factor;
    }
}

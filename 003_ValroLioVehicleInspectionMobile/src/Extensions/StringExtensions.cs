/*
 * String helpers. Translate looks up text through App.LanguageService and returns the input
 * unchanged when the service is absent or throws; the plain overload also returns the input when
 * the lookup gives an empty result. The Normalize methods use a regex to keep ASCII letters and
 * digits, or digits only.
 */
using System.Text.RegularExpressions;

namespace ValroLio.VehicleInspection.Mobile.Extensions;

public static class StringExtensions
{
    public static string Translate(this string value)
    {
        if (App.LanguageService is null)
        {
            return value;
        }

        try
        {
            var translated = App.LanguageService.Translate(value);
            // An empty or null translation falls back to the original text, so a missing key still
            // shows readable text.
            return string.IsNullOrEmpty(translated) ? value : translated;
        }
        catch (Exception)
        {
            return value;
        }
    }

    public static string Translate(this string value, params object?[] parameters)
    {
        if (App.LanguageService is null)
        {
            return value;
        }

        try
        {
            // Unlike the overload without parameters, this one returns the translator's result
            // even when it is empty.
            return App.LanguageService.Translate(value, parameters);
        }
        catch (Exception)
        {
            return value;
        }
    }

    /// <summary>
    /// For example, "AB-12 c" becomes "AB12c". Letters outside ASCII are removed too, and null or
    /// empty input gives an empty string.
    /// </summary>
    public static string NormalizeToAlphanumeric(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }
        // Remove any non-alphabet, non-number characters
        return Regex.Replace(input, @"[^a-zA-Z0-9]+", string.Empty);
    }

    /// <summary>
    /// Every character other than a digit is removed, the decimal point included, so "12.5 km"
    /// becomes "125".
    /// </summary>
    public static string NormalizeToDecimal(this string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return string.Empty;
        }
        // Remove any non-number characters
        return Regex.Replace(input, @"[^0-9]+", string.Empty);
    }
}

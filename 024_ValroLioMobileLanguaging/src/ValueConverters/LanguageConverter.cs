using System.Globalization;
using Microsoft.Maui.Controls;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.Languaging.ValueConverters;

/// <summary>
/// LanguageConverter
/// </summary>
public class LanguageConverter : IValueConverter
{
    private readonly ILanguageService _languageService;

    /// <summary>
    /// Main constructor
    /// </summary>
    /// <param name="languageService"></param>
    public LanguageConverter(ILanguageService languageService)
    {
        _languageService = languageService;
    }

    /// <summary>
    /// It will replace the language token by his corresponding text
    /// </summary>
    /// <param name="value">The token to get the related text with</param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns>object</returns>
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {

        // Null or whitespace values pass through unchanged; anything else goes through Translate,
        // which returns the key itself when no text is found.
        if (!(value is null) && !string.IsNullOrWhiteSpace(value.ToString()))
        {
            value = _languageService.Translate(value.ToString());
        }

        return value;
    }

    /// <summary>
    /// ConvertBack
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object? ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
}

/// <summary>
/// LanguageTokenConverter
/// </summary>
public class LanguageTokenConverter : IMultiValueConverter
{
    private readonly ILanguageService _languageService;

    /// <summary>
    /// Main constructor
    /// </summary>
    /// <param name="languageService"></param>
    public LanguageTokenConverter(ILanguageService languageService)
    {
        _languageService = languageService;
    }

    /// <summary>
    /// It will replace the language token by his corresponding text
    /// </summary>
    /// <param name="values">The first value is the token to get the text. All of the other values are replacement values for the tokens on the text</param>
    /// <param name="targetType"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns>object</returns>
    public object? Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        // At least two values are required: the key plus one or more replacements. With only a
        // key, the whole values array is returned rather than a string.
        if (values is not null && values.Length > 1 &&  !string.IsNullOrWhiteSpace(values[0]?.ToString()))
        {
            // Replacement values keep their binding order; null ones are dropped later, which can
            // shift the count and leave placeholders unfilled.
            return Localize(values[0].ToString(), values.Skip(1).ToArray());
        }

        return values;
    }

    /// <summary>
    /// ConvertBack
    /// </summary>
    /// <param name="value"></param>
    /// <param name="targetTypes"></param>
    /// <param name="parameter"></param>
    /// <param name="culture"></param>
    /// <returns></returns>
    public object[]? ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    private string? Localize(string key, params object[] parameters)
    {
        var text = _languageService.Translate(key, parameters);
        // A whitespace-only result falls back to the key so the label never shows blank.
        if (!string.IsNullOrWhiteSpace(text))
        {
            return text;
        }

        return key;
    }
}

using System.Globalization;

namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that the value is under the maximum value expected
/// </summary>
/// <typeparam name="T">The type of values being checked</typeparam>
public class MaxValueValidation<T> : IValidationRule<T>
{
    private readonly decimal _maxValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="MaxValueValidation{T}"/> class.
    /// </summary>
    /// <param name="maxValue">The maximum value allowed</param>
    public MaxValueValidation(decimal maxValue)
    {
        _maxValue = maxValue;
    }

    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Value must not be grater than 20.5</example>
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Check wether the input value was under the max or not
    /// </summary>
    public bool Check(T value)
    {
        var stringValue = value?.ToString();

        // Null or empty input passes; pair with a required rule to reject it.
        if (string.IsNullOrEmpty(stringValue))
        {
            return true;
        }

        // Parsing uses the current culture's decimal separator and allows a leading sign but no
        // thousands separator or surrounding spaces, so "1,000" in an English culture fails
        // rather than being compared.
        if (!decimal.TryParse(stringValue, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out var intValue))
        {
            return false;
        }

        // The maximum is inclusive: with 20.5, the value 20.5 passes and 20.6 fails.
        if (intValue > _maxValue)
        {
            return false;
        }

        return true;
    }
}

using System.Globalization;

namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that the value is greater than the minium value expected
/// </summary>
/// <typeparam name="T">The type of values being checked</typeparam>
public class MinValueValidation<T> : IValidationRule<T>
{
    private readonly decimal _minValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="MinValueValidation{T}"/> class.
    /// </summary>
    /// <param name="minValue">The minimum value allowed</param>
    public MinValueValidation(decimal minValue)
    {
        _minValue = minValue;
    }

    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Value cannot be below 5.2</example>
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Check wether the value was grater than the minimum value or not
    /// </summary>
    public bool Check(T value)
    {
        var stringValue = value?.ToString();

        // Null or empty input passes; pair with a required rule to reject it.
        if (string.IsNullOrEmpty(stringValue))
        {
            return true;
        }

        // A leading sign is allowed, so negative numbers are compared against the minimum
        // like any other value.
        if (!decimal.TryParse(stringValue, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out var intValue))
        {
            // If the value can't be converted into a decimal, it is not valid.
            return false;
        }

        // The minimum is inclusive: with 5.2, the value 5.2 passes and 5.1 fails.
        if (intValue < _minValue)
        {
            return false;
        }

        return true;
    }
}

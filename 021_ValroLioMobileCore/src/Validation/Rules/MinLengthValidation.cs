namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that the value is greater than the minimum character length expected
/// </summary>
public class MinLengthValidation : IValidationRule<string>
{
    private readonly int _minLength;

    public MinLengthValidation(int minLength)
    {
        _minLength = minLength;
    }

    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Value must be at least 20 characters long</example>
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Check wether the string was greater than the minimum length or not
    /// </summary>
    /// <param name="value">The string to check</param>
    /// <returns>Whether it was valid</returns>
    public bool Check(string value) => value != null && value.Length >= _minLength;
}

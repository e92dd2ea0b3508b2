namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that the value is under the maximum character length expected
/// </summary>
public class MaxLengthValidation : IValidationRule<string>
{
    private readonly int _maxLength;

    public MaxLengthValidation(int maxLength)
    {
        _maxLength = maxLength;
    }

    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Value must be less than 25 characters long</example>
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Check wether the string was under max length or not
    /// </summary>
    /// <param name="value">The string to check</param>
    /// <returns>Whether it was valid</returns>
    public bool Check(string value) => value != null && value.Length <= _maxLength;
}

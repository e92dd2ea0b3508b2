using System.Linq;

namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that a value is really Alpha Numeric or White Space
/// </summary>
public class AlphaNumericOrWhiteSpaceValidation : IValidationRule<string>
{
    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Only letters, numbers and empty spaces are allowed.</example>
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Check wether the alphanumeric with whitespace was valid or not
    /// </summary>
    /// <param name="value">The value to check</param>
    /// <returns>Whether it was valid</returns>
    public bool Check(string value) => value != null && IsAlphaNumericOrWhiteSpace(value);

    /// <summary>
    /// Check if the string value is AlphaNumeric or has White Space
    /// </summary>
    private bool IsAlphaNumericOrWhiteSpace(string stringValue) => stringValue.ToCharArray().All(c => char.IsLetterOrDigit(c) || char.IsWhiteSpace(c));
}

using System.Linq;

namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that a value is Alpha Numeric only
/// </summary>
public class AlphaNumericValidation : IValidationRule<string>
{
    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Only letters and numbers are allowed.</example>
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Check wether the alphanumeric was valid for not
    /// </summary>
    /// <param name="value">The value to check</param>
    /// <returns>Whether it was valid</returns>
    public bool Check(string value) => value != null && IsAlphanumeric(value);

    /// <summary>
    /// Check if the string value is AlphaNumeric without White Space
    /// </summary>
    private bool IsAlphanumeric(string stringValue) => stringValue.ToCharArray().All(c => char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c));
}

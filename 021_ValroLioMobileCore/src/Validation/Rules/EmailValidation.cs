using System.Text.RegularExpressions;

namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that a value is a valid email address
/// </summary>
public class EmailValidation : IValidationRule<string>
{
    private readonly bool _isOptional;
    /// <summary>
    /// The whole input must match between \A and \Z; a domain needs at least one dot, so an address
    /// like user@localhost is rejected.
    /// </summary>
    private readonly string _emailPattern = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";

    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>Please enter a valid email address (ex. abc@gmail.com)</example>
    public string ValidationMessage { get; set; } = "Please enter a valid email address";

    public EmailValidation(bool isOptional = false)
    {
        _isOptional = isOptional;
    }

    /// <summary>
    /// Check wether the value is a valid email address or not
    /// </summary>
    /// <param name="value">The value to check</param>
    /// <returns>Whether it was valid</returns>
    public bool Check(string value)
    {
        // If the value is optional and it is empty, it should be considered valid.
        if (_isOptional)
        {
            // Only an optional field accepts an empty string; a required one passes the empty
            // string to the pattern, which rejects it.
            if (string.IsNullOrEmpty(value))
            {
                return true;
            }
        }
        else if (value == null)
        {
            // Else, if the value is not optional, unlink what is reported by the other validation rules,
            // the input value should always abide by a minimum standard and not be considered valid if 
            // it is false.
            return false;
        }

        // The pattern is matched case-insensitively, so upper-case letters are accepted although
        // it lists only lower-case ranges.
        var match = Regex.Match(value, _emailPattern, RegexOptions.IgnoreCase);
        return match.Success;
    }
}

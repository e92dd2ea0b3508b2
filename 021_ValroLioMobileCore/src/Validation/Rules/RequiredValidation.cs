namespace ValroLio.Mobile.Core.Validation.Rules;

/// <summary>
/// Checks that a value is not null
/// </summary>
public class RequiredValidation<T> : IValidationRule<T>
{
    /// <summary>
    /// Check wether the value given is not null
    /// </summary>
    /// <param name="value">The value to check</param>
    /// <returns>Whether is value was not null</returns>
    public bool Check(T value)
    {
        // Any non-null value of a non-string type passes, so a default such as 0 counts as
        // present.
        if (value == null)
        {
            return false;
        }

        var stringValue = value as string;
        // Strings made only of whitespace count as missing.
        if (stringValue != null && string.IsNullOrWhiteSpace(stringValue))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sets or get the validation message to display to the user
    /// </summary>
    /// <example>This field is required</example>
    public string ValidationMessage { get; set; } = "This field is required";
}

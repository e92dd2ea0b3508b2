using System.Text.RegularExpressions;

namespace ValroLio.Mobile.Core.Validation.Rules;
public class RejectEmojiValidation : IValidationRule<string>
{
    /// <summary>
    /// The first class matches UTF-16 surrogate code units, so most characters outside the basic
    /// plane are rejected, not only emojis; the second covers a range of symbol characters.
    /// </summary>
    private readonly string _emojiPattern = @"[\uD83C-\uDBFF\uDC00-\uDFFF]|[\u2600-\u27BF]";

    /// <summary>
    /// Sets or sets the validation message to display to the user
    /// </summary>
    /// <example>Emojis are not allowed</example>
    public string ValidationMessage { get; set; } = "Emojis are not allowed";

    /// <summary>
    /// Check whether the string is valid or not 
    /// if it does contain emoji it will return FALSE otherwise TRUE.
    /// </summary>
    /// <param name="value">The string to check</param>
    /// <returns>True if the string does not contain emojis, otherwise false</returns>
    public bool Check(string value)
    {
        // If the value is empty, we are okay with it
        if (string.IsNullOrEmpty(value))
        {
            // Empty or null input passes; pair with a required rule to reject it.
            return true;
        }

        return value != null && !ContainsEmoji(value);
    }

    /// <summary>
    /// Checks if the input string contains any emojis
    /// </summary>
    /// <param name="input">The input string to check</param>
    /// <returns>True if the string contains emojis, otherwise false</returns>
    private bool ContainsEmoji(string input)
    {
        // Check if the input string contains any emojis.
        var matches = new Regex(_emojiPattern, RegexOptions.Compiled);

        // The expression is built and compiled on every check.
        return matches.IsMatch(input);
    }
}

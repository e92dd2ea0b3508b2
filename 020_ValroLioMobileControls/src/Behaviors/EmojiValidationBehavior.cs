/*
 * Reverts any edit of an Entry that breaks RejectEmojiValidation, hooking TextChanged while
 * attached and unhooking it when detached.
 */
using ValroLio.Mobile.Core.Validation.Rules;

namespace ValroLio.Mobile.Controls.Behaviors;

/// <summary>Keeps emojis out of an entry: an edit that brings one in is undone.</summary>
public class EmojiValidationBehavior : Behavior<Entry>
{
    private readonly RejectEmojiValidation _rule = new();

    protected override void OnAttachedTo(Entry bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.TextChanged += OnTextChanged;
    }

    protected override void OnDetachingFrom(Entry bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        base.OnDetachingFrom(bindable);
    }

    /// <summary>
    /// For example, "ab" followed by a pasted emoji goes back to "ab"; if the old text fails the
    /// rule as well, the entry is cleared. Setting Text raises TextChanged again with the restored
    /// value.
    /// </summary>
    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (!_rule.Check(e.NewTextValue))
            ((Entry)sender).Text = _rule.Check(e.OldTextValue) ? e.OldTextValue : string.Empty;
    }
}

// Stands in for CommunityToolkit.Maui.Core.Platform.KeyboardExtensions: the soft keyboard follows the view that asked for it.
namespace CommunityToolkit.Maui.Core.Platform;

public static class KeyboardExtensions
{
    static WeakReference<ITextInput>? _owner;

    public static Task<bool> ShowKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        (targetView as VisualElement)?.Focus();
        _owner = new WeakReference<ITextInput>(targetView);
        return Task.FromResult(true);
    }

    public static Task<bool> HideKeyboardAsync(this ITextInput targetView, CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        if (!targetView.IsSoftKeyboardShowing()) return Task.FromResult(false);
        _owner = null;
        (targetView as VisualElement)?.Unfocus();
        return Task.FromResult(true);
    }

    /// <summary>
    /// Here only the view that last called ShowKeyboardAsync counts as showing; the toolkit asks
    /// the platform instead.
    /// </summary>
    public static bool IsSoftKeyboardShowing(this ITextInput targetView)
        => _owner is not null && _owner.TryGetTarget(out var owner) && ReferenceEquals(owner, targetView);
}

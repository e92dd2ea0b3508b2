/*
 * Base for Mopups popups that return a value. The bindable texts and alignments feed the page's
 * bindings. A TaskCompletionSource carries the user's choice: the caller awaits Result, and Close
 * completes it once and pops the page.
 */
using Mopups.Pages;
using Mopups.Services;

namespace ValroLio.Mobile.Controls.Popups.Base;

/// <summary>
/// A popup page whose result is awaited: Close(result) completes Result and takes the popup off the popup stack.
/// </summary>
public class AwaitableResultPopup<T> : PopupPage
{
    public static readonly BindableProperty HeaderTextProperty = BindableProperty.Create(nameof(HeaderText), typeof(string), typeof(AwaitableResultPopup<T>));
    public static readonly BindableProperty HeaderAlignProperty = BindableProperty.Create(nameof(HeaderAlign), typeof(TextAlignment), typeof(AwaitableResultPopup<T>), TextAlignment.Start);
    public static readonly BindableProperty TextAlignProperty = BindableProperty.Create(nameof(TextAlign), typeof(TextAlignment), typeof(AwaitableResultPopup<T>), TextAlignment.Start);
    public static readonly BindableProperty MessageTextProperty = BindableProperty.Create(nameof(MessageText), typeof(string), typeof(AwaitableResultPopup<T>));
    public static readonly BindableProperty SubHeaderTextProperty = BindableProperty.Create(nameof(SubHeaderText), typeof(string), typeof(AwaitableResultPopup<T>));
    public static readonly BindableProperty AcceptButtonTextProperty = BindableProperty.Create(nameof(AcceptButtonText), typeof(string), typeof(AwaitableResultPopup<T>));
    public static readonly BindableProperty CancelButtonTextProperty = BindableProperty.Create(nameof(CancelButtonText), typeof(string), typeof(AwaitableResultPopup<T>));

    /// <summary>
    /// RunContinuationsAsynchronously keeps the awaiting caller's code from running inline inside
    /// Close, while the popup is still being removed.
    /// </summary>
    private readonly TaskCompletionSource<T> _result = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// The constructor only copies its arguments into the bindable properties. subHeader defaults
    /// to an empty sub-header, and the popup closes on a background tap unless told otherwise.
    /// </summary>
    public AwaitableResultPopup(string message, string title, string acceptButtonText, string cancelButtonText,
        TextAlignment headerAlignment = TextAlignment.Start, TextAlignment messageAlignment = TextAlignment.Start,
        string subHeader = "", bool closeWhenBackgroundIsClicked = true)
    {
        MessageText = message;
        HeaderText = title;
        AcceptButtonText = acceptButtonText;
        CancelButtonText = cancelButtonText;
        HeaderAlign = headerAlignment;
        TextAlign = messageAlignment;
        SubHeaderText = subHeader;
        // CloseWhenBackgroundIsClicked comes from PopupPage and lets a tap outside the content
        // dismiss the page.
        CloseWhenBackgroundIsClicked = closeWhenBackgroundIsClicked;
    }

    public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
    public TextAlignment HeaderAlign { get => (TextAlignment)GetValue(HeaderAlignProperty); set => SetValue(HeaderAlignProperty, value); }
    public TextAlignment TextAlign { get => (TextAlignment)GetValue(TextAlignProperty); set => SetValue(TextAlignProperty, value); }
    public string MessageText { get => (string)GetValue(MessageTextProperty); set => SetValue(MessageTextProperty, value); }
    public string SubHeaderText { get => (string)GetValue(SubHeaderTextProperty); set => SetValue(SubHeaderTextProperty, value); }
    public string AcceptButtonText { get => (string)GetValue(AcceptButtonTextProperty); set => SetValue(AcceptButtonTextProperty, value); }
    public string CancelButtonText { get => (string)GetValue(CancelButtonTextProperty); set => SetValue(CancelButtonTextProperty, value); }

    /// <summary>Completes when the user has chosen; the first Close wins.</summary>
    public Task<T> Result => _result.Task;

    public void Close(T result)
    {
        // TrySetResult returns false once the task is complete, so a second Close changes neither
        // the result nor the popup stack.
        if (!_result.TrySetResult(result)) return;
        // The page is removed only while it is still on the stack, so closing one already popped
        // does not remove it again. The removal task is discarded, which keeps Close synchronous.
        if (MopupService.Instance.PopupStack.Contains(this))
            _ = MopupService.Instance.RemovePageAsync(this);
    }

    /// <summary>
    /// Closes with default(T): Cancel (value 0) for ConfirmationResult, null for string.
    /// </summary>
    public void Close() => Close(default);
}

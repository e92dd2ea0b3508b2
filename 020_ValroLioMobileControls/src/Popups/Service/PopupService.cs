/*
 * Implements IPopupService with Mopups. Each dialog pushes a result popup and awaits its Result,
 * so the returned task stays pending until the popup is closed with a value. Toast instead shows a
 * plain page and removes it itself after a delay.
 */
using CommunityToolkit.Maui.Core;
using Mopups.Pages;
using Mopups.Services;
using ValroLio.Mobile.Controls.Popups.Base;
using ValroLio.Mobile.Controls.Popups.Models;

namespace ValroLio.Mobile.Controls.Popups.Service;

public class PopupService : IPopupService
{
    /// <summary>
    /// The push completes before awaiting, so Result only waits for the user's choice.
    /// </summary>
    private static async Task<T> Show<T>(AwaitableResultPopup<T> popup)
    {
        await MopupService.Instance.PushAsync(popup);
        return await popup.Result;
    }

    /// <summary>
    /// Uses the same confirm popup as Confirmation, but the caller gets a plain Task and the answer
    /// is dropped.
    /// </summary>
    public Task Alert(string message, string title, string accept, string cancel, bool dismissible = true)
        => Show(new ConfirmPopup(title, message, accept, cancel, closeWhenBackgroundIsClicked: dismissible));

    /// <summary>
    /// The interface takes the message first, but ConfirmPopup takes the title first, so the
    /// arguments are swapped here.
    /// </summary>
    public Task<ConfirmationResult> Confirmation(string message, string title, string accept, string cancel, bool dismissible = true)
        => Show(new ConfirmPopup(title, message, accept, cancel, closeWhenBackgroundIsClicked: dismissible));

    public Task<string> SingleSelect(string title, List<string> items, string selected, string cancel, string subHeader = "", bool isSearchBarEnabled = false)
        => Show(new SingleSelectPopup(title, subHeader, items, selected, cancel));

    public Task<string> Prompt(string message, string title, string placeholder, bool isPassword, string additionalText, int minLength, int maxLength,
        string accept, string cancel, Keyboard? keyboard = null, bool dismissible = true)
        => Show(new PromptPopup(title, message, placeholder, accept, cancel, additionalText, minLength, maxLength, isPassword, keyboard, closeWhenBackgroundIsClicked: dismissible));

    /// <summary>Shows the message over the page for the toast's time (2 s short, 3.5 s long), then takes it away.</summary>
    public async Task Toast(string message, ToastDuration duration = ToastDuration.Short)
    {
        // A background tap cannot close the toast; its label sits centred at the bottom.
        var toast = new PopupPage { CloseWhenBackgroundIsClicked = false, Content = new Label { Text = message, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.End } };
        await MopupService.Instance.PushAsync(toast);
        // The delay is 3500 ms for Long and 2000 ms for anything else.
        await Task.Delay(duration == ToastDuration.Long ? 3500 : 2000);
        // The toast is removed only if it is still on the stack.
        if (MopupService.Instance.PopupStack.Contains(toast))
            await MopupService.Instance.RemovePageAsync(toast);
    }
}

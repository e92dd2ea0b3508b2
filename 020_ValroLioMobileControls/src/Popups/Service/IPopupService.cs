using CommunityToolkit.Maui.Core;
using ValroLio.Mobile.Controls.Popups.Models;

namespace ValroLio.Mobile.Controls.Popups.Service;

/// <summary>Shows the popups of this library and hands back what the user chose.</summary>
public interface IPopupService
{
    Task Alert(string message, string title, string accept, string cancel, bool dismissible = true);

    Task<ConfirmationResult> Confirmation(string message, string title, string accept, string cancel, bool dismissible = true);

    /// <summary>The chosen item, or null when cancelled.</summary>
    Task<string> SingleSelect(string title, List<string> items, string selected, string cancel, string subHeader = "", bool isSearchBarEnabled = false);

    /// <summary>The typed text, or null when cancelled; accept is enabled from minLength characters, at most maxLength can be typed.</summary>
    Task<string> Prompt(string message, string title, string placeholder, bool isPassword, string additionalText, int minLength, int maxLength,
        string accept, string cancel, Keyboard? keyboard = null, bool dismissible = true);

    Task Toast(string message, ToastDuration duration = ToastDuration.Short);
}

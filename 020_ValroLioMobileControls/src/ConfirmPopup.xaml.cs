/*
 * Shows a confirmation dialog whose result says what closed it: Yes or No from its two buttons,
 * Cancel from the back button or, if allowed, a background tap. The extra text is a bindable
 * property so the popup's markup can bind to it.
 */
using CommunityToolkit.Maui.Converters;

using ValroLio.Mobile.Controls.Popups.Base;
using ValroLio.Mobile.Controls.Popups.Models;

namespace ValroLio.Mobile.Controls;

public partial class ConfirmPopup : AwaitableResultPopup<ConfirmationResult>
{
    public static readonly BindableProperty AdditionalTextProperty =
        BindableProperty.Create(
            nameof(AdditionalText),
            typeof(string),
            typeof(ConfirmPopup)
        );

    public string AdditionalText
    {
        get => (string)GetValue(AdditionalTextProperty);
        set => SetValue(AdditionalTextProperty, value);
    }

    public ConfirmPopup(string title, string message, string acceptButtonText = "OK", string cancelButtonText = "Cancel", string additionalText = "", TextAlignment headerAlignment = TextAlignment.Start, TextAlignment messageAlignment = TextAlignment.Start, bool closeWhenBackgroundIsClicked = true)
        : base(message, title, acceptButtonText, cancelButtonText, headerAlignment, messageAlignment, closeWhenBackgroundIsClicked: closeWhenBackgroundIsClicked)
    {
        // Set before InitializeComponent so the value is already present when the markup's
        // bindings are created.
        AdditionalText = additionalText;
        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        Close(ConfirmationResult.Cancel);
        // Returning true marks the press as handled, so the page does not also navigate back.
        return true;
    }
    protected override bool OnBackgroundClicked()
    {
        if (CloseWhenBackgroundIsClicked)
        {
            Close(ConfirmationResult.Cancel);
        }
        // The base handler still runs, whether or not the flag closed the popup.
        return base.OnBackgroundClicked();
    }

    private void Yes_Button_Clicked(object sender, EventArgs e)
    {
        Close(ConfirmationResult.Yes);
    }
    private void No_Button_Clicked(object sender, EventArgs e)
    {
        Close(ConfirmationResult.No);
    }
}

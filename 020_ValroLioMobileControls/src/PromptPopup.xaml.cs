/*
 * Shows a modal prompt that collects one line of text and returns it as the popup's string result,
 * or null when the user cancels, presses back or taps the background (if that option is on). The
 * constructor sets the bindable properties before InitializeComponent so the XAML bindings see
 * them. It then configures the Entry named Input. A minimum length is checked twice: on every
 * edit, to drive CanSave, and again on accept. While the popup is visible, keyboard events from a
 * service resolved at appearing time slide the container up and back down.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Mobile.Controls.Behaviors;
using ValroLio.Mobile.Controls.Popups.Base;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Core.Converters;
using ValroLio.Mobile.Core.Interfaces;
using System.Diagnostics.CodeAnalysis;


namespace ValroLio.Mobile.Controls;

public partial class PromptPopup : AwaitableResultPopup<string>
{
    public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PromptPopup), default(string), BindingMode.TwoWay);
    public static readonly BindableProperty AdditionalTextProperty = BindableProperty.Create(nameof(AdditionalText), typeof(string), typeof(PromptPopup), default(string), BindingMode.TwoWay);
    public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(PromptPopup), null, BindingMode.TwoWay);
    public static readonly BindableProperty AnswerAlignProperty = BindableProperty.Create(nameof(AnswerAlign), typeof(TextAlignment), typeof(PromptPopup), TextAlignment.Center, BindingMode.TwoWay);
    public static readonly BindableProperty CanSaveProperty = BindableProperty.Create(nameof(CanSave), typeof(bool), typeof(PromptPopup), null, BindingMode.TwoWay);
    /// <summary>
    /// Shared by Input_TextChanged and Yes_Button_Clicked, and never changed after construction;
    /// the default of 0 lets any text through, including empty.
    /// </summary>
    private int _minLength;
    private IKeyboardService _keyboardService;
    public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
    public string AdditionalText { get => (string)GetValue(AdditionalTextProperty); set => SetValue(AdditionalTextProperty, value); }
    public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
    public TextAlignment AnswerAlign { get => (TextAlignment)GetValue(AnswerAlignProperty); set => SetValue(AnswerAlignProperty, value); }
    public bool CanSave { get => (bool)GetValue(CanSaveProperty); set => SetValue(CanSaveProperty, value); }
    public PromptPopup(string title, string message, string placeholder = null, string acceptButtonText = "OK", string cancelButtonText = "Cancel", string additionalText="", int minLength = 0, int maxLength = 1000, bool isPassword=false, Keyboard keyboardType = null, TextAlignment headerAlignment = TextAlignment.Start, TextAlignment messageAlignment = TextAlignment.Start,TextAlignment answerAlignment=TextAlignment.Start, bool closeWhenBackgroundIsClicked=true) : base(message, title, acceptButtonText, cancelButtonText, headerAlignment, messageAlignment, string.Empty, closeWhenBackgroundIsClicked)
    {
        _minLength = minLength;
        AdditionalText = additionalText;
        AnswerAlign = answerAlignment;
        Placeholder = placeholder;
        IsPassword = isPassword;
        // Input only exists after InitializeComponent, so the Entry settings that follow must come
        // after this call.
        InitializeComponent(); 
        Input.MaxLength = maxLength;
        Input.Keyboard = keyboardType;
        Input.Focus();
    }
     protected override bool OnBackButtonPressed()
    {
        // Back counts as cancel, giving a null result; returning true tells the platform the back
        // press was handled.
        Close(null);
        return true;
    }
    protected override bool OnBackgroundClicked()
    {
        // Close(null) runs before the base call, so a background tap with this option on still
        // gives a null result, and the base method's return value is passed on.
        if (CloseWhenBackgroundIsClicked)
        {
            Close(null);
        }
        return base.OnBackgroundClicked();
    }
    protected override void OnAppearing()
    {
        base.OnAppearing();
        // The service is looked up each time the popup appears; if none is registered, no handlers
        // are attached and the popup does not move when the keyboard opens.
        _keyboardService = IPlatformApplication.Current.Services.GetService<IKeyboardService>();
        if (_keyboardService != null)
        {
            _keyboardService.KeyboardShown += KeyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden += KeyboardService_KeyboardHidden;
        }
    }
    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Detaches the handlers added in OnAppearing, using the same service instance, so they are
        // not attached twice if the popup appears again.
        if (_keyboardService != null)
        {
            _keyboardService.KeyboardShown -= KeyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden -= KeyboardService_KeyboardHidden;
        }
    }
    private void No_Button_Clicked(object sender, EventArgs e)
    {
        Close(null);
    }
    private void Yes_Button_Clicked(object sender, EventArgs e)
    {
        // The XAML also wires this handler to the Entry's Completed event, so pressing the
        // keyboard's done key accepts as well, subject to the same minimum length.
        if ((Input.Text?.Length ?? 0) < _minLength)
        {
            // The popup stays open with no feedback, e.g. minLength 3 and text "ab" gives 2 < 3;
            // null text counts as length 0.
            return;
        }
        Close(Input.Text);
    }

    private void Input_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Unlike the accept check, this only updates the bindable flag for the UI, e.g. minLength
        // 3: "ab" sets false and "abc" sets true.
        CanSave = (e.NewTextValue.Length >= _minLength);
    }

    private void KeyboardService_KeyboardHidden(object sender, EventArgs e)
    {
        PopupContainer.TranslateTo(0, 0, 250, Easing.SinInOut);
    }

    private void KeyboardService_KeyboardShown(object sender, EventArgs e)
    {
        // Slides the container 100 units upward over 250 ms; KeyboardHidden returns it to offset 0
        // with the same timing.
        PopupContainer.TranslateTo(0, -100, 250, Easing.SinInOut);
    }
}

/*
 * Shows a popup that asks the user to type an expected answer. The Yes handler closes it with the
 * entered text only when the trimmed entry equals the trimmed expected answer. The back button and
 * the No button close it with null, and a background tap does so when CloseWhenBackgroundIsClicked
 * is set. The constructor checks and stores the answer, sets the bindable properties, builds the
 * XAML, and then configures the Input entry. While the popup is shown, it listens to a keyboard
 * service from the app's services to slide its container up and back, and it detaches those
 * handlers when it disappears.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ValroLio.Mobile.Controls.Popups.Base;
using ValroLio.Mobile.Core.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace ValroLio.Mobile.Controls;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PasswordPopup : AwaitableResultPopup<string>
{
    public string Placeholder
    {
        get { return (string)GetValue(PlaceholderProperty); }
        set { SetValue(PlaceholderProperty, value); }
    }

    public string AdditionalText
    {
        get => (string)GetValue(AdditionalTextProperty);
        set => SetValue(AdditionalTextProperty, value);
    }

    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    public TextAlignment AnswerAlign
    {
        get => (TextAlignment)GetValue(AnswerAlignProperty);
        set => SetValue(AnswerAlignProperty, value);
    }

    public bool IsPinCode
    {
        get => (bool)GetValue(IsPinCodeProperty);
        set => SetValue(IsPinCodeProperty, value);
    }

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    #region Properties

    /// <summary>
    /// Trimmed once in the constructor so Yes_Button_Clicked can compare it against a trimmed
    /// entry; "  1234 " is stored as "1234", so an entry of "1234 " is accepted.
    /// </summary>
    private string _correctAnswer;
    /// <summary>
    /// Resolved in OnAppearing and kept so OnDisappearing can detach the same handlers; it stays
    /// null when no IKeyboardService is registered, and the popup then never moves.
    /// </summary>
    IKeyboardService? _keyboardService;
    #endregion

    #region Bindable properties

    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(PasswordPopup), default(string));

    public static readonly BindableProperty AdditionalTextProperty =
BindableProperty.Create(nameof(AdditionalText), typeof(string), typeof(PasswordPopup));

    public static readonly BindableProperty IsPasswordProperty =
BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(PasswordPopup));
    /// <summary>
    /// The default Center matches the constructor's default answerAlignment.
    /// </summary>
    public static readonly BindableProperty AnswerAlignProperty =
BindableProperty.Create(nameof(AnswerAlign), typeof(TextAlignment), typeof(PasswordPopup), TextAlignment.Center);
    public static readonly BindableProperty IsPinCodeProperty =
BindableProperty.Create(nameof(IsPinCode), typeof(bool), typeof(PasswordPopup));
    public static readonly BindableProperty ErrorMessageProperty =
BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(PasswordPopup));

    #endregion

    #region Lifecycle

    public PasswordPopup(string title, string message,
        string correctAnswer, string errorMessage,
        string acceptButtonText = "OK", string cancelButtonText = "Cancel",
        string? placeholder = null, string additionalText = "", int maxLength = 1000,
        bool isPassword = false, bool isPinCode = true, Keyboard? keyboardType = null,
        TextAlignment headerAlignment = TextAlignment.Start,
        TextAlignment messageAlignment = TextAlignment.Start,
        TextAlignment answerAlignment = TextAlignment.Center,
        bool closeWhenBackgroundIsClicked = true)
        : base(message, title, acceptButtonText, cancelButtonText, headerAlignment, messageAlignment, "", closeWhenBackgroundIsClicked)
    {
        // Ensure that the correct answer is valid
        if (string.IsNullOrWhiteSpace(correctAnswer))
            throw new ArgumentException("The correctAnswer is required");

        _correctAnswer = correctAnswer.Trim();
        AdditionalText = additionalText;
        AnswerAlign = answerAlignment;
        Placeholder = placeholder;
        IsPassword = isPassword;
        IsPinCode = isPinCode;

        // Input, ErrorLabel and PopupContainer are named XAML elements, so the entry setup below
        // must follow this call.
        InitializeComponent();

        Input.MaxLength = maxLength;
        Input.Keyboard = keyboardType;
        Input.Focus();
        // The error stays hidden until Yes_Button_Clicked rejects an answer, and
        // OnInputTextChanged hides it again on the next edit.
        ErrorLabel.IsVisible = false;
        ErrorMessage = errorMessage;
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, and the popup completes with null just
        // as on cancel.
        Close(null);
        return true;
    }

    protected override bool OnBackgroundClicked()
    {
        // Closes with null only when allowed, and still returns whatever the base class decides.
        if (CloseWhenBackgroundIsClicked)
            Close(null);

        return base.OnBackgroundClicked();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Looked up again on every appearance, so a popup shown more than once subscribes afresh
        // each time.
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

        if (_keyboardService != null)
        {
            _keyboardService.KeyboardShown -= KeyboardService_KeyboardShown;
            _keyboardService.KeyboardHidden -= KeyboardService_KeyboardHidden;
        }
    }

    #endregion

    #region Event Handling

    /// <summary>
    /// Any edit clears a shown error, so the error refers only to the last rejected attempt.
    /// </summary>
    void OnInputTextChanged(object sender, TextChangedEventArgs e)
    {
        ErrorLabel.IsVisible = false;
    }

    void No_Button_Clicked(object sender, EventArgs e)
    {
        Close(null);
    }

    void Yes_Button_Clicked(object sender, EventArgs e)
    {
        // Check if the entered text matches the correct answer
        if (string.IsNullOrWhiteSpace(Input.Text) || Input.Text.Trim() != _correctAnswer)
        {
            // Show error message
            ErrorLabel.IsVisible = true;
            return; // Don't close the popup yet, wait for correct answer
        }

        // The untrimmed text is returned, so callers may receive spaces around it even though the
        // match ignored them.
        Close(Input.Text);
    }

    void KeyboardService_KeyboardHidden(object? sender, EventArgs e)
    {
        // Restores the container to its resting position, undoing the shift applied when the
        // keyboard is shown.
        PopupContainer.TranslateTo(x: 0, y: 0, length: 250, easing: Easing.SinInOut);
    }

    void KeyboardService_KeyboardShown(object? sender, EventArgs e)
    {
        // Lifts the container 100 units over 250 ms; KeyboardService_KeyboardHidden moves it back
        // to y 0 over the same time.
        PopupContainer.TranslateTo(x: 0, y: -100, length: 250, easing: Easing.SinInOut);
    }
    #endregion
}

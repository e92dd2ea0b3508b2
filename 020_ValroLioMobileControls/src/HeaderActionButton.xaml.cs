/*
 * A MAUI Button that shows itself only while it has an icon. Setting ActionIcon runs
 * OnIconChanged, which sets IsButtonVisible and raises a change notification so bound markup can
 * react. OnClickCommand is a separate bindable command slot.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

namespace ValroLio.Mobile.Controls;

public partial class HeaderActionButton : Button
{
    /// <summary>
    /// Plain backing field, not a bindable property, so bindings learn of changes only through the
    /// notification raised in the IsButtonVisible setter.
    /// </summary>
    private bool _isButtonVisible;

    public HeaderActionButton()
    {
        InitializeComponent();
    }

    public string ActionIcon
    {
        get => (string)GetValue(ActionIconProperty);
        set => SetValue(ActionIconProperty, value);
    }

    public ICommand OnClickCommand
    {
        get => (ICommand)GetValue(OnClickCommandProperty);
        set => SetValue(OnClickCommandProperty, value);
    }

    public bool IsButtonVisible
    {
        get => _isButtonVisible;
        set
        {
            _isButtonVisible = value;
            OnPropertyChanged(nameof(IsButtonVisible));
        }
    }

    public static readonly BindableProperty ActionIconProperty =
    BindableProperty.Create(
        nameof(ActionIcon),
        typeof(string),
        typeof(HeaderActionButton),
        null,
        // One way: a value pushed back to the header's icon would outlive the trigger that set it.
        BindingMode.OneWay,
        null,
        (bindable, oldValue, newValue) =>
        {
            OnIconChanged(bindable, newValue);
        }
    );

    private static void OnIconChanged(BindableObject bindable, object newValue)
    {
        var button = (HeaderActionButton)bindable;
        // Null, empty or whitespace-only icons hide the button: " " gives false, "menu" gives
        // true.
        button.IsButtonVisible = !string.IsNullOrWhiteSpace(newValue?.ToString());
    }
    /// <summary>
    /// Two-way by default, so a command assigned on the control can flow back to the bound source.
    /// </summary>
    public static readonly BindableProperty OnClickCommandProperty =
    BindableProperty.Create(
        nameof(OnClickCommand),
        typeof(ICommand),
        typeof(HeaderActionButton),
        null,
        BindingMode.TwoWay
    );
}

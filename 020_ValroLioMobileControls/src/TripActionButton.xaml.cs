/*
 * Exposes a colour, an icon string, a label string and a command as bindable properties, so pages
 * can configure this reusable action button through XAML or data binding; the constructor builds
 * its markup-defined layout.
 */
using System.Windows.Input;

namespace ValroLio.Mobile.Controls;

public partial class TripActionButton : ContentView
{
    /// <summary>
    /// Falls back to dark grey when no colour is set or bound.
    /// </summary>
    public static readonly BindableProperty TripActionColourProperty = BindableProperty.Create(
        nameof(TripActionColour),
        typeof(Color),
        typeof(TripActionButton),
        Colors.DarkGray);

    public static readonly BindableProperty TripActionIconProperty = BindableProperty.Create(
        nameof(TripActionIcon),
        typeof(string),
        typeof(TripActionButton),
        string.Empty);

    public static readonly BindableProperty TripActionTextProperty = BindableProperty.Create(
        nameof(TripActionText),
        typeof(string),
        typeof(TripActionButton),
        string.Empty);

    /// <summary>
    /// No default is given, so the command stays null until a consumer sets or binds one.
    /// </summary>
    public static readonly BindableProperty OnTripActionCommandProperty = BindableProperty.Create(
        nameof(OnTripActionCommand),
        typeof(ICommand),
        typeof(TripActionButton));

    public TripActionButton()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Accessors use GetValue/SetValue rather than fields, so bindings and styles see every change.
    /// </summary>
    public Color TripActionColour
    {
        get => (Color)GetValue(TripActionColourProperty);
        set => SetValue(TripActionColourProperty, value);
    }

    public string TripActionIcon
    {
        get => (string)GetValue(TripActionIconProperty);
        set => SetValue(TripActionIconProperty, value);
    }

    public string TripActionText
    {
        get => (string)GetValue(TripActionTextProperty);
        set => SetValue(TripActionTextProperty, value);
    }

    public ICommand OnTripActionCommand
    {
        get => (ICommand)GetValue(OnTripActionCommandProperty);
        set => SetValue(OnTripActionCommandProperty, value);
    }
}

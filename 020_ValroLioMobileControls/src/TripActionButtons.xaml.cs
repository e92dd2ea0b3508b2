/*
 * Declares a MAUI control that holds the settings for a pair of trip action buttons: the gap
 * between them, and each side's text, icon, colour and command. Each public property is a thin
 * wrapper that reads and writes its static BindableProperty through GetValue and SetValue. Because
 * of this, values set directly in code and values supplied by XAML bindings land in the same
 * per-instance store. The constructor loads the control's XAML half, and nothing else runs.
 */
using System.Windows.Input;


namespace ValroLio.Mobile.Controls;

/// <summary>
/// Control showing a pair of trip action buttons
/// </summary>
public partial class TripActionButtons
{
    /// <summary>
    /// Spacing between buttons
    /// </summary>
    public static readonly BindableProperty SpacingProperty =
           BindableProperty.Create(nameof(Spacing), typeof(double), typeof(TripActionButtons), 100d);
    /// <summary>
    /// Reads 100 when no value has been set, because that is the registered default. The cast to
    /// double holds because the property is registered with type double.
    /// </summary>
    public double Spacing
    {
        get => (double)GetValue(SpacingProperty);
        set => SetValue(SpacingProperty, value);
    }

    /// <summary>
    /// Left button text
    /// </summary>
    public static readonly BindableProperty TextLeftProperty =
           BindableProperty.Create(nameof(TextLeft), typeof(string), typeof(TripActionButtons), string.Empty);
    /// <summary>
    /// An unset left or right text reads back as an empty string rather than null, since
    /// string.Empty is the registered default.
    /// </summary>
    public string TextLeft
    {
        get => (string)GetValue(TextLeftProperty);
        set => SetValue(TextLeftProperty, value);
    }
    
    /// <summary>
    /// Right button text
    /// </summary>
    public static readonly BindableProperty TextRightProperty =
           BindableProperty.Create(nameof(TextRight), typeof(string), typeof(TripActionButtons), string.Empty);
    public string TextRight
    {
        get => (string)GetValue(TextRightProperty);
        set => SetValue(TextRightProperty, value);
    }
    
    /// <summary>
    /// Left button icon
    /// </summary>
    public static readonly BindableProperty IconLeftProperty =
           BindableProperty.Create(nameof(IconLeft), typeof(string), typeof(TripActionButtons), null);
    /// <summary>
    /// Unlike the texts, an unset left or right icon reads back as null, so code reading these
    /// icons must allow for null.
    /// </summary>
    public string IconLeft
    {
        get => (string)GetValue(IconLeftProperty);
        set => SetValue(IconLeftProperty, value);
    }
    
    /// <summary>
    /// Right button icon
    /// </summary>
    public static readonly BindableProperty IconRightProperty =
           BindableProperty.Create(nameof(IconRight), typeof(string), typeof(TripActionButtons), null);
    public string IconRight
    {
        get => (string)GetValue(IconRightProperty);
        set => SetValue(IconRightProperty, value);
    }
    
    /// <summary>
    /// Left button colour
    /// </summary>
    public static readonly BindableProperty ColourLeftProperty =
           BindableProperty.Create(nameof(ColourLeft), typeof(Color), typeof(TripActionButton), Colors.DarkGray);
    /// <summary>
    /// Both colours fall back to DarkGray until something assigns or binds a value.
    /// </summary>
    public Color ColourLeft
    {
        get => (Color)GetValue(ColourLeftProperty);
        set => SetValue(ColourLeftProperty, value);
    }
    
    /// <summary>
    /// Right button colour
    /// </summary>
    public static readonly BindableProperty ColourRightProperty =
           BindableProperty.Create(nameof(ColourRight), typeof(Color), typeof(TripActionButton), Colors.DarkGray);
    public Color ColourRight
    {
        get => (Color)GetValue(ColourRightProperty);
        set => SetValue(ColourRightProperty, value);
    }

    /// <summary>
    /// Left execution command
    /// </summary>
    public static readonly BindableProperty OnLeftCommandProperty =
           BindableProperty.Create(nameof(OnLeftCommand), typeof(ICommand), typeof(TripActionButtons), null);
    /// <summary>
    /// Both commands default to null, so a bound consumer may find no command to run.
    /// </summary>
    public ICommand OnLeftCommand
    {
        get => (ICommand)GetValue(OnLeftCommandProperty);
        set => SetValue(OnLeftCommandProperty, value);
    }

    /// <summary>
    /// Right execution command
    /// </summary>
    public static readonly BindableProperty OnRightCommandProperty =
           BindableProperty.Create(nameof(OnRightCommand), typeof(ICommand), typeof(TripActionButtons), null);
    public ICommand OnRightCommand
    {
        get => (ICommand)GetValue(OnRightCommandProperty);
        set => SetValue(OnRightCommandProperty, value);
    }


    /// <summary>
    /// InitializeComponent builds the visual tree from the XAML half of this partial class; without
    /// it the control has no child elements.
    /// </summary>
    public TripActionButtons()
    {
        InitializeComponent();
    }
}

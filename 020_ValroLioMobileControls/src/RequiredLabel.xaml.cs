/*
 * Declares a StackLayout with six bindable properties (text, a required flag, two styles, line
 * breaking and a line limit) for the control's XAML half, which the constructor loads. The class
 * has no change callbacks or other logic of its own, so each value stays in the bindable-property
 * store until a binding or caller reads it.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls;

namespace ValroLio.Mobile.Controls;

public partial class RequiredLabel : StackLayout
{
    /// <summary>
    /// The default binding mode is OneWay, so a binding that omits Mode pushes source values into
    /// the control but never writes back. The same holds for every property below.
    /// </summary>
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(RequiredLabel),
            default(string),
            BindingMode.OneWay);

    /// <summary>
    /// Null until set, because the registered default is default(string).
    /// </summary>
    public string? Text
    {
        get => (string?)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }


    public static readonly BindableProperty IsRequiredProperty =
        BindableProperty.Create(
            nameof(IsRequired),
            typeof(bool),
            typeof(RequiredLabel),
            false,
            BindingMode.OneWay);

    public bool IsRequired
    {
        get => (bool)GetValue(IsRequiredProperty);
        set => SetValue(IsRequiredProperty, value);
    }


    public static readonly BindableProperty LabelStyleProperty =
        BindableProperty.Create(
            nameof(LabelStyle),
            typeof(Style),
            typeof(RequiredLabel),
            default(Style),
            BindingMode.OneWay);

    public Style? LabelStyle
    {
        get => (Style?)GetValue(LabelStyleProperty);
        set => SetValue(LabelStyleProperty, value);
    }

    public static readonly BindableProperty AsteriskStyleProperty =
        BindableProperty.Create(
            nameof(AsteriskStyle),
            typeof(Style),
            typeof(RequiredLabel),
            default(Style),
            BindingMode.OneWay);

    public Style? AsteriskStyle
    {
        get => (Style?)GetValue(AsteriskStyleProperty);
        set => SetValue(AsteriskStyleProperty, value);
    }

    /// <summary>
    /// WordWrap matches the default of Label.LineBreakMode.
    /// </summary>
    public static readonly BindableProperty LineBreakModeProperty =
        BindableProperty.Create(
            nameof(LineBreakMode),
            typeof(LineBreakMode),
            typeof(RequiredLabel),
            LineBreakMode.WordWrap,
            BindingMode.OneWay);

    public LineBreakMode LineBreakMode
    {
        get => (LineBreakMode)GetValue(LineBreakModeProperty);
        set => SetValue(LineBreakModeProperty, value);
    }

    /// <summary>
    /// -1 matches the default of Label.MaxLines, where it means no line limit.
    /// </summary>
    public static readonly BindableProperty MaxLinesProperty =
        BindableProperty.Create(
            nameof(MaxLines),
            typeof(int),
            typeof(RequiredLabel),
            -1,
            BindingMode.OneWay);

    public int MaxLines
    {
        get => (int)GetValue(MaxLinesProperty);
        set => SetValue(MaxLinesProperty, value);
    }

    public RequiredLabel()
    {
        // Builds the children declared in the paired XAML file.
        InitializeComponent();
    }
}

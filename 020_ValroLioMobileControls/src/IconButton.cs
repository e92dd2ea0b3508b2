/*
 * A glyph button stacked over a caption. The two inner controls are bound back to this view's
 * properties, so setting Icon, LabelText, the two styles or OnClickCommand on IconButton updates
 * them. Color is the exception: it is pushed into both controls through a change callback instead
 * of a binding.
 */
using System.Windows.Input;

namespace ValroLio.Mobile.Controls;

/// <summary>An icon glyph button with a caption under it; Color tints both.</summary>
public class IconButton : ContentView
{
    public static readonly BindableProperty IconProperty = BindableProperty.Create(nameof(Icon), typeof(string), typeof(IconButton));
    public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(IconButton));
    public static readonly BindableProperty ButtonStyleProperty = BindableProperty.Create(nameof(ButtonStyle), typeof(Style), typeof(IconButton));
    public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(nameof(LabelStyle), typeof(Style), typeof(IconButton));
    public static readonly BindableProperty OnClickCommandProperty = BindableProperty.Create(nameof(OnClickCommand), typeof(ICommand), typeof(IconButton));
    /// <summary>
    /// The colour is written as a local value on both the button and the label, and in MAUI a local
    /// value outranks style setters, so it overrides text colours from ButtonStyle or LabelStyle. A
    /// null colour is skipped and leaves the previous colours in place.
    /// </summary>
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(IconButton),
        propertyChanged: (b, _, n) => { if (n is Color c) ((IconButton)b)._button.TextColor = ((IconButton)b)._label.TextColor = c; });

    /// <summary>
    /// These are created as field initialisers, so they exist before the constructor body and
    /// before any property callback can reach them.
    /// </summary>
    private readonly Button _button = new();
    private readonly Label _label = new() { HorizontalTextAlignment = TextAlignment.Center };

    public IconButton()
    {
        // Icon is shown as the button text, so it works with a glyph font supplied through
        // ButtonStyle.
        _button.SetBinding(Button.TextProperty, new Binding(nameof(Icon), source: this));
        // StyleProperty here is the inherited VisualElement property, applied to the inner button
        // and label rather than to IconButton.
        _button.SetBinding(StyleProperty, new Binding(nameof(ButtonStyle), source: this));
        // Only the command is bound, with no parameter, so the command receives null.
        _button.SetBinding(Button.CommandProperty, new Binding(nameof(OnClickCommand), source: this));
        _label.SetBinding(Label.TextProperty, new Binding(nameof(LabelText), source: this));
        _label.SetBinding(StyleProperty, new Binding(nameof(LabelStyle), source: this));
        // A 4-unit gap separates the glyph from the caption.
        Content = new VerticalStackLayout { Spacing = 4, Children = { _button, _label } };
    }

    public string Icon { get => (string)GetValue(IconProperty); set => SetValue(IconProperty, value); }
    public string LabelText { get => (string)GetValue(LabelTextProperty); set => SetValue(LabelTextProperty, value); }
    public Style ButtonStyle { get => (Style)GetValue(ButtonStyleProperty); set => SetValue(ButtonStyleProperty, value); }
    public Style LabelStyle { get => (Style)GetValue(LabelStyleProperty); set => SetValue(LabelStyleProperty, value); }
    public ICommand OnClickCommand { get => (ICommand)GetValue(OnClickCommandProperty); set => SetValue(OnClickCommandProperty, value); }
    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
}

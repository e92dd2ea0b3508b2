/*
 * Builds a label inside a borderless rounded Border, binding both to the chip's own properties.
 */
namespace ValroLio.Mobile.Controls;

/// <summary>A short text on a rounded background of Color.</summary>
public class Chip : ContentView
{
    /// <summary>
    /// Label, Color and FontColor are bindable, so they can be set from XAML or bound to a view
    /// model.
    /// </summary>
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(Chip));
    public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Chip));
    /// <summary>
    /// The text is white unless FontColor is set.
    /// </summary>
    public static readonly BindableProperty FontColorProperty = BindableProperty.Create(nameof(FontColor), typeof(Color), typeof(Chip), Colors.White);

    public Chip()
    {
        // The Label type is fully qualified because, inside Chip, the name Label refers to the
        // property.
        var text = new Microsoft.Maui.Controls.Label { VerticalTextAlignment = TextAlignment.Center };
        text.SetBinding(Microsoft.Maui.Controls.Label.TextProperty, new Binding(nameof(Label), source: this));
        text.SetBinding(Microsoft.Maui.Controls.Label.TextColorProperty, new Binding(nameof(FontColor), source: this));
        // The padding is 8 to the left and right and 2 above and below, with a corner radius of
        // 12, which gives a pill shape.
        var border = new Border { StrokeThickness = 0, Padding = new Thickness(8, 2), StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 }, Content = text };
        // Color is bound to the border's background rather than the chip's own, so only the
        // rounded area is filled.
        border.SetBinding(BackgroundColorProperty, new Binding(nameof(Color), source: this));
        Content = border;
    }

    public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
    public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
}

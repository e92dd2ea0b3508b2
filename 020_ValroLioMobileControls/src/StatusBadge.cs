/*
 * A bold status text on a pill whose colours come from theme resources chosen by StatusBadgeType,
 * set again on every type change.
 */
using ValroLio.Mobile.Controls.Labels.Enums;

namespace ValroLio.Mobile.Controls;

/// <summary>The status text on a rounded badge coloured by StatusBadgeType (theme Danger/Warning/Success subtle colours).</summary>
public class StatusBadge : ContentView
{
    /// <summary>
    /// Defaults to Success; each change re-runs ApplyColours.
    /// </summary>
    public static readonly BindableProperty StatusBadgeTypeProperty = BindableProperty.Create(nameof(StatusBadgeType), typeof(StatusBadgeType), typeof(StatusBadge), StatusBadgeType.Success,
        propertyChanged: (b, _, _) => ((StatusBadge)b).ApplyColours());
    public static readonly BindableProperty StatusTextProperty = BindableProperty.Create(nameof(StatusText), typeof(string), typeof(StatusBadge));

    private readonly Border _border = new() { StrokeThickness = 0, Padding = new Thickness(8, 2), StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 12 } };
    private readonly Label _label = new() { FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };

    public StatusBadge()
    {
        _label.SetBinding(Label.TextProperty, new Binding(nameof(StatusText), source: this));
        _border.Content = _label;
        Content = _border;
        // Start alignment keeps the badge as wide as its text instead of stretching it.
        HorizontalOptions = LayoutOptions.Start;
        // Called here because the default value does not raise propertyChanged, so without this
        // call a badge left at Success would have no colours.
        ApplyColours();
    }

    public StatusBadgeType StatusBadgeType { get => (StatusBadgeType)GetValue(StatusBadgeTypeProperty); set => SetValue(StatusBadgeTypeProperty, value); }
    public string StatusText { get => (string)GetValue(StatusTextProperty); set => SetValue(StatusTextProperty, value); }

    private void ApplyColours()
    {
        // For example, Critical gives "Danger-subtle" for the background and "Danger-subtle-text"
        // for the text.
        var key = StatusBadgeType switch { StatusBadgeType.Critical => "Danger", StatusBadgeType.Warning => "Warning", _ => "Success" };
        // Dynamic resources follow theme changes and replace the keys set by any earlier call.
        _border.SetDynamicResource(BackgroundColorProperty, key + "-subtle");
        _label.SetDynamicResource(Label.TextColorProperty, key + "-subtle-text");
    }
}

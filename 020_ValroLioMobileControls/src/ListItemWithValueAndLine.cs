/*
 * Wraps a ListItemWithValue with a themed divider line under it, exposing the row model and the
 * line's visibility as bindable properties.
 */
using ValroLio.Mobile.Controls.ListItems.Models;

namespace ValroLio.Mobile.Controls;

/// <summary>A ListItemWithValue showing ListItem, with a horizontal line under it while ShowLine.</summary>
public class ListItemWithValueAndLine : ContentView
{
    public static readonly BindableProperty ListItemProperty = BindableProperty.Create(nameof(ListItem), typeof(ValueListItemModel), typeof(ListItemWithValueAndLine));
    /// <summary>
    /// The line is shown unless ShowLine is set to false.
    /// </summary>
    public static readonly BindableProperty ShowLineProperty = BindableProperty.Create(nameof(ShowLine), typeof(bool), typeof(ListItemWithValueAndLine), true);

    public ListItemWithValueAndLine()
    {
        var item = new ListItemWithValue();
        // The inner item takes ListItem as its BindingContext, so its own bindings resolve against
        // the ValueListItemModel.
        item.SetBinding(BindingContextProperty, new Binding(nameof(ListItem), source: this));
        var line = new BoxView();
        // Taken as a dynamic resource, so the line follows theme changes to the HorizontalLine
        // style.
        line.SetDynamicResource(StyleProperty, "HorizontalLine");
        line.SetBinding(IsVisibleProperty, new Binding(nameof(ShowLine), source: this));
        Content = new VerticalStackLayout { Children = { item, line } };
    }

    public ValueListItemModel ListItem { get => (ValueListItemModel)GetValue(ListItemProperty); set => SetValue(ListItemProperty, value); }
    public bool ShowLine { get => (bool)GetValue(ShowLineProperty); set => SetValue(ShowLineProperty, value); }
}

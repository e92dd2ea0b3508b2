/*
 * Builds the trailer card in code against a TrailerCardWithRemoveModel. The shared
 * ListItemWithImage is rebound to the model's SelectedAsset. The remove mark and the check button
 * both send the whole model to their commands, so the handler can tell which card acted.
 */
using ValroLio.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.Controls.ListItems.Models;

namespace ValroLio.VehicleInspection.Mobile.Controls;

/// <summary>
/// A selected trailer (bound to a TrailerCardWithRemoveModel): its list item with a remove mark,
/// and a button that starts the trailer check.
/// </summary>
public class TrailerCardWithRemove : ContentView
{
    public TrailerCardWithRemove()
    {
        var item = new ListItemWithImage();
        // Narrows this child's BindingContext to SelectedAsset, while its siblings keep the card
        // model.
        item.SetBinding(BindingContextProperty, nameof(TrailerCardWithRemoveModel.SelectedAsset));

        // A Label with a tap gesture rather than a Button; AutomationId gives UI tests a fixed
        // handle on it.
        var remove = new Label { AutomationId = "RemoveTrailerButton", HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center, Padding = new Thickness(5) };
        remove.SetDynamicResource(StyleProperty, "IconLabelSmall");
        remove.SetDynamicResource(Label.TextProperty, "CloseIcon");
        remove.SetDynamicResource(Label.TextColorProperty, "Secondary");
        var removeTap = new TapGestureRecognizer();
        removeTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(TrailerCardWithRemoveModel.RemoveAssetCommand));
        removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
        remove.GestureRecognizers.Add(removeTap);
        Grid.SetColumn(remove, 1);

        var check = new Button { HorizontalOptions = LayoutOptions.End, Margin = new Thickness(0, 0, 0, 16) };
        check.SetDynamicResource(StyleProperty, "InvertedWideRoundedButtonSmall");
        // Set once through Translate when the card is built, not bound.
        check.Text = "Trailer check".Translate();
        check.SetBinding(Button.CommandProperty, nameof(TrailerCardWithRemoveModel.StartTrailerCheckCommand));
        check.SetBinding(Button.CommandParameterProperty, ".");
        Grid.SetRow(check, 1);
        Grid.SetColumnSpan(check, 2);

        var line = new BoxView();
        line.SetDynamicResource(StyleProperty, "HorizontalLine");
        Grid.SetRow(line, 2);
        Grid.SetColumnSpan(line, 2);

        Content = new Grid
        {
            Margin = new Thickness(16, 8),
            ColumnDefinitions = { new ColumnDefinition(new GridLength(90, GridUnitType.Star)), new ColumnDefinition(new GridLength(10, GridUnitType.Star)) },
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) },
            Children = { item, remove, check, line }
        };
    }
}

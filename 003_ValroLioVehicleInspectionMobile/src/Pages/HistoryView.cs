/*
 * Builds the history tab in code as nested bindable layouts: assets, then date groups for each
 * asset, then the inspections in each group. The list sits in a pull-to-refresh view, with a busy
 * spinner over it. Commands are looked up on the view's own BindingContext, the HistoryViewModel,
 * because each item template has an asset, group or inspection as its context. Tapping an asset
 * row toggles its history section through IsSelected.
 */
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Controls.Labels.Models;

namespace ValroLio.VehicleInspection.Mobile.Pages;

/// <summary>
/// The dashboard's history tab, bound to the HistoryViewModel: HistoryAssets (HistoryAssetModel),
/// RefreshCommand / IsRefreshing / IsBusy, and the commands SelectHistoryAssetCommand and
/// ShowAllHistoryCommand (with the HistoryAssetModel) and InspectionSelectedCommand (with the
/// InspectionHistoryModel).
/// </summary>
public class HistoryView : ContentView
{
    public HistoryView()
    {
        var assets = new VerticalStackLayout { Padding = new Thickness(16, 0) };
        // Each HistoryAssetModel in HistoryAssets becomes one view from CreateAssetView.
        assets.SetBinding(BindableLayout.ItemsSourceProperty, "HistoryAssets");
        BindableLayout.SetItemTemplate(assets, new DataTemplate(CreateAssetView));

        var refresh = new RefreshView { Content = new ScrollView { Content = assets } };
        refresh.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
        refresh.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");

        var busy = new ActivityIndicator { HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        // The spinner is both running and visible only while IsBusy is true.
        busy.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
        busy.SetBinding(IsVisibleProperty, "IsBusy");

        Content = new Grid { Children = { refresh, busy } };
    }

    /// <summary>
    /// One asset: its row (a tap opens or closes its history), then, while open, its inspections
    /// grouped by date.
    /// </summary>
    private View CreateAssetView()
    {
        var item = new ListItemWithImage();
        // The row's own context is swapped for the asset's ImageListItem, so bindings inside
        // ListItemWithImage read that model and not the asset.
        item.SetBinding(BindingContextProperty, nameof(HistoryAssetModel.ImageListItem));
        var select = new TapGestureRecognizer();
        // Source is this HistoryView, so the path reaches HistoryViewModel even though the row's
        // context is an asset.
        select.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectHistoryAssetCommand", source: this));
        // The parameter cannot be ".", because the row's context is now the ImageListItem.
        // FindAncestorBindingContext climbs to the nearest HistoryAssetModel context, the
        // enclosing asset view, so the command receives the asset.
        select.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding(".", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(HistoryAssetModel))));
        item.GestureRecognizers.Add(select);

        var none = new Label { Text = "No inspection history".Translate() };
        none.SetBinding(IsVisibleProperty, nameof(HistoryAssetModel.HasNoHistory));

        var groups = new VerticalStackLayout();
        groups.SetBinding(BindableLayout.ItemsSourceProperty, nameof(HistoryAssetModel.GroupedInspectionHistories));
        BindableLayout.SetItemTemplate(groups, new DataTemplate(CreateGroupView));

        var more = new Button { Text = "Show all".Translate(), HorizontalOptions = LayoutOptions.End };
        more.SetDynamicResource(StyleProperty, "PopupButton");
        more.SetBinding(IsVisibleProperty, nameof(HistoryAssetModel.HasMoreHistory));
        more.SetBinding(Button.CommandProperty, new Binding("BindingContext.ShowAllHistoryCommand", source: this));
        // The button's context was not rebound, so "." passes the HistoryAssetModel itself.
        more.SetBinding(Button.CommandParameterProperty, ".");

        var history = new VerticalStackLayout { Children = { none, groups, more } };
        // The history section, including the no-history label and the "Show all" button, appears
        // only while the asset is selected.
        history.SetBinding(IsVisibleProperty, nameof(HistoryAssetModel.IsSelected));

        var line = new BoxView();
        line.SetDynamicResource(StyleProperty, "HorizontalLine");
        return new VerticalStackLayout { Padding = new Thickness(0, 8), Children = { item, history, line } };
    }

    /// <summary>
    /// One date group: the date in bold, then one CreateInspectionView row for each item in the
    /// group.
    /// </summary>
    private View CreateGroupView()
    {
        var date = new Label();
        date.SetDynamicResource(StyleProperty, "H6Bold");
        date.SetBinding(Label.TextProperty, nameof(GroupedInspectionHistory.Date));

        var items = new VerticalStackLayout();
        items.SetBinding(BindableLayout.ItemsSourceProperty, nameof(GroupedInspectionHistory.Items));
        BindableLayout.SetItemTemplate(items, new DataTemplate(CreateInspectionView));
        return new VerticalStackLayout { Padding = new Thickness(0, 4), Children = { date, items } };
    }

    /// <summary>
    /// One inspection row: time and type above the sync status on the left, and a status badge in
    /// an auto-width right column.
    /// </summary>
    private View CreateInspectionView()
    {
        var text = new Label();
        text.SetBinding(Label.TextProperty, nameof(InspectionHistoryModel.HistoryTimeAndType));
        var sync = new Label();
        sync.SetDynamicResource(StyleProperty, "H6");
        sync.SetBinding(Label.TextProperty, nameof(InspectionHistoryModel.SyncStatus));

        var badge = new StatusBadge { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.Center };
        // Both badge paths go through HistoryAssetStatus, so a null status leaves the badge text
        // and type at their defaults.
        badge.SetBinding(StatusBadge.StatusTextProperty, $"{nameof(InspectionHistoryModel.HistoryAssetStatus)}.{nameof(StatusBadgeModel.StatusText)}");
        badge.SetBinding(StatusBadge.StatusBadgeTypeProperty, $"{nameof(InspectionHistoryModel.HistoryAssetStatus)}.{nameof(StatusBadgeModel.StatusBadgeType)}");
        Grid.SetColumn(badge, 1);

        var open = new TapGestureRecognizer();
        open.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.InspectionSelectedCommand", source: this));
        // Here the context is the InspectionHistoryModel, so "." passes the tapped inspection to
        // InspectionSelectedCommand.
        open.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

        return new Grid
        {
            Padding = new Thickness(0, 4),
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) },
            Children = { new VerticalStackLayout { Children = { text, sync } }, badge },
            GestureRecognizers = { open }
        };
    }
}

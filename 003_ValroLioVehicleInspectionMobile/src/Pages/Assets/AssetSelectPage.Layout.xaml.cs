/*
 * Builds the asset selection popup in code: a header with search, QR and add actions, a filter bar
 * shown while FilterBoxVisible is true, a sort box, a refreshable list that loads more at its end,
 * a back button and a busy overlay, all bound by name to the binding context.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Graphics;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using System.Linq.Expressions;
using Telerik.Maui.Controls;


namespace ValroLio.VehicleInspection.Mobile.Pages.Assets;

public partial class AssetSelectPage : ContentPageBase
{
    private AssetSelectPage assetSelectPage;
    private Entry FilterEntry;
    private RadComboBox sortComboBox;
    private CollectionView ListItemWithAction;

    private void InitializeComponent()
    {
        var languageConverter = (IValueConverter)FindStaticResource("languageConverter");

        BackgroundColor = new Color(0f, 0f, 0f, 0.3019608f);
        Shell.SetFlyoutBehavior(this, FlyoutBehavior.Disabled);
        Shell.SetPresentationMode(this, PresentationMode.Modal);
        Shell.SetTabBarIsVisible(this, false);

        var header = new Header();
        Grid.SetRow(header, 0);
        header.SetDynamicResource(Header.IconRightOneProperty, "SearchIcon");
        header.SetDynamicResource(Header.IconRightTwoProperty, "QRCodeIcon");
        header.SetBinding(Header.OnRightOneCommandProperty, new Binding("OpenFilterBoxCommand"));
        header.SetBinding(Header.OnRightThreeCommandProperty, new Binding("AddVehicleCommand"));
        header.SetBinding(Header.OnRightTwoCommandProperty, new Binding("StartScanQrCommand"));
        header.SetBinding(Header.PrimaryTextProperty, new Binding(".", converter: languageConverter, source: "Select a vehicle"));
        header.SetValue(Header.ShowLineProperty, false);
        var lastUpdatedBinding = new MultiBinding { StringFormat = "{0} {1}" };
        lastUpdatedBinding.Bindings.Add(new Binding(".", converter: languageConverter, source: "Last updated"));
        lastUpdatedBinding.Bindings.Add(new Binding("LastUpdated"));
        header.SetBinding(Header.SecondaryTextProperty, lastUpdatedBinding);
        var addVehicleTrigger = new DataTrigger(typeof(Header))
        {
            Binding = new Binding("ShowAddVehicle"),
            Value = "True"
        };
        addVehicleTrigger.Setters.Add(new Setter { Property = Header.IconRightThreeProperty, Value = new DynamicResource("CircleAddIcon") });
        header.Triggers.Add(addVehicleTrigger);

        var closeFilterButton = new HeaderActionButton { HeightRequest = 45d };
        Grid.SetColumn(closeFilterButton, 0);
        closeFilterButton.SetValue(Button.PaddingProperty, new Thickness(0d));
        closeFilterButton.SetDynamicResource(HeaderActionButton.ActionIconProperty, "ArrowLeftIcon");
        closeFilterButton.SetBinding(HeaderActionButton.OnClickCommandProperty, new Binding("CloseFilterBoxCommand"));

        var filterEntry = new Entry
        {
            HorizontalOptions = LayoutOptions.Fill,
            HorizontalTextAlignment = TextAlignment.Start,
            IsTextPredictionEnabled = false
        };
        Grid.SetColumn(filterEntry, 1);
        filterEntry.Margin = (Thickness)FindStaticResource("StandardSpacingHorizontal");
        filterEntry.SetDynamicResource(Entry.FontSizeProperty, "H4Size");
        filterEntry.SetBinding(Entry.PlaceholderProperty, new Binding(".", converter: languageConverter, source: "Filter"));
        filterEntry.SetValue(Entry.PlaceholderColorProperty, FindStaticResource("Muted"));
        filterEntry.SetBinding(Entry.TextProperty, new Binding("FilterString"));
        filterEntry.TextChanged += FilterEntry_TextChanged;
        filterEntry.VerticalOptions = LayoutOptions.CenterAndExpand;

        var filterGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)
            }
        };
        filterGrid.Children.Add(closeFilterButton);
        filterGrid.Children.Add(filterEntry);

        var filterFrame = new Frame { Padding = new Thickness(16d, 0d, 16d, 0d) };
        Grid.SetRow(filterFrame, 0);
        filterFrame.SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("Background"));
        filterFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("FilterBoxVisible"));
        filterFrame.Content = filterGrid;

        var sortBox = new RadComboBox();
        Grid.SetRow(sortBox, 1);
        sortBox.SetValue(View.MarginProperty, new Thickness(16d, 0d, 16d, 0d));
        sortBox.SetValue(Element.AutomationIdProperty, "SortComboBox");
        sortBox.SetDynamicResource(VisualElement.BackgroundColorProperty, "Background");
        sortBox.SetValue(RadBorder.BorderColorProperty, Colors.Transparent);
        sortBox.SetValue(RadComboBox.DisplayMemberPathProperty, "SortOptionName");
        sortBox.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
        sortBox.SetBinding(RadComboBox.ItemsSourceProperty, new Binding("AssetSortOptions"));
        sortBox.SetBinding(RadComboBox.SelectedItemProperty, new Binding("SelectedAssetSortOption"));
        sortBox.SelectionChanged += SortComboBox_SelectionChanged;
        sortBox.SetDynamicResource(VisualElement.StyleProperty, "SingleSelectComboBox");
        sortBox.SetDynamicResource(RadComboBox.TextColorProperty, "Primary");

        var noResultsLabel = new Label();
        noResultsLabel.Margin = (Thickness)FindStaticResource("QuarterSpacingVertical");
        noResultsLabel.SetBinding(Label.TextProperty, new Binding(".", converter: languageConverter, source: "No results found. Try refining your search criteria."));

        var emptyLine = new BoxView();
        emptyLine.SetDynamicResource(VisualElement.StyleProperty, "HorizontalLine");

        var emptyView = new StackLayout();
        emptyView.Margin = (Thickness)FindStaticResource("QuarterSpacingVertical");
        emptyView.Children.Add(noResultsLabel);
        emptyView.Children.Add(emptyLine);

        var assetList = new CollectionView
        {
            HorizontalOptions = LayoutOptions.Fill,
            ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems,
            RemainingItemsThreshold = 0,
            SelectionMode = SelectionMode.None,
            VerticalOptions = LayoutOptions.Fill,
            ItemTemplate = new DataTemplate(CreateAssetItemView),
            EmptyView = emptyView
        };
        assetList.SetDynamicResource(VisualElement.BackgroundColorProperty, "Background");
        assetList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("AssetDisplayList"));
        assetList.SetBinding(ItemsView.RemainingItemsThresholdReachedCommandProperty, new Binding("LoadMoreAssetsCommand"));

        var refreshView = new RefreshView
        {
            Margin = new Thickness(16d, 0d, 16d, 16d),
            HeightRequest = 350d
        };
        Grid.SetRow(refreshView, 2);
        refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshAssetListCommand"));
        refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));
        refreshView.SetValue(RefreshView.RefreshColorProperty, FindStaticResource("Muted"));
        refreshView.Content = assetList;

        var backButton = new Button();
        Grid.SetRow(backButton, 3);
        backButton.Margin = (Thickness)FindStaticResource("StandardSpacingBottom");
        backButton.SetBinding(Button.CommandProperty, new Binding("ClosePageCommand"));
        backButton.SetDynamicResource(VisualElement.StyleProperty, "PopupButton");
        backButton.SetBinding(Button.TextProperty, new Binding(".", converter: languageConverter, source: "Back"));

        var layoutGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(75d)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };
        layoutGrid.Children.Add(header);
        layoutGrid.Children.Add(filterFrame);
        layoutGrid.Children.Add(sortBox);
        layoutGrid.Children.Add(refreshView);
        layoutGrid.Children.Add(backButton);

        var busyIndicator = new ActivityIndicator
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center
        };
        busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));
        busyIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));
        busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "Muted");

        var rootGrid = new Grid();
        rootGrid.Children.Add(layoutGrid);
        rootGrid.Children.Add(busyIndicator);

        var popupFrame = new Frame { Content = rootGrid };
        popupFrame.SetDynamicResource(VisualElement.StyleProperty, "DefaultPopupFrame");

        assetSelectPage = this;
        FilterEntry = filterEntry;
        sortComboBox = sortBox;
        ListItemWithAction = assetList;

        Content = popupFrame;
    }

    /// <summary>
    /// Checks page resources before application resources, and yields null when neither holds the
    /// key.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }

    /// <summary>
    /// Does nothing unless BindingContext is a VehicleSelectViewModel.
    /// </summary>
    private void CloseFilterOnTextChanged(object sender, TextChangedEventArgs e)
    {
        (BindingContext as VehicleSelectViewModel)?.CloseFilterBoxCommand.Execute(null);
    }

    private void RefreshOnSortChanged(object sender, ComboBoxSelectionChangedEventArgs e)
    {
        (BindingContext as VehicleSelectViewModel)?.RefreshAssetListCommand.Execute(null);
    }
}

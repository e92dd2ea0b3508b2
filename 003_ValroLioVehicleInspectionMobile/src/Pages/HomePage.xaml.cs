/*
 * Builds the home screen in code: a pull-to-refresh scroll of vehicle and trailer sections that
 * show or hide with the bound selections, with a busy indicator layered on top.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Microsoft.Maui.Layouts;

using ValroLio.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.Services;

using Mopups.Services;

using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;


namespace ValroLio.VehicleInspection.Mobile.Pages;

public partial class HomePage : ContentView
{
	private HomePage homePage;
	private RefreshView refreshView;

	public HomePage()
	{
		InitializeComponent();
	}

	/// <summary>
	/// Converters are registered first because later FindStaticResource calls look them up here.
	/// </summary>
	private void InitializeComponent()
	{
		homePage = this;

		Resources = new ResourceDictionary
		{
			{ "IsNullConverter", new IsNullConverter() },
			{ "IsNotNullConverter", new IsNotNullConverter() },
			{ "IsListNullOrEmptyConverter", new IsListNullOrEmptyConverter() },
			{ "IsListNotNullOrEmptyConverter", new IsListNotNullOrEmptyConverter() },
		};
		this.SetDynamicResource(VisualElement.BackgroundColorProperty, "Background");

		refreshView = new RefreshView();
		refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
		refreshView.SetDynamicResource(RefreshView.RefreshColorProperty, "Muted");

		var contentLayout = new StackLayout
		{
			BindingContext = this,
			Orientation = StackOrientation.Vertical,
		};

		// Vehicle selection
		var assetCard = new AssetSelectCard
		{
			Margin = new Thickness(0, 48, 0, 32),
		};
		assetCard.SetBinding(AssetSelectCard.AddCommandProperty, new Binding("SelectAssetCommand", source: this));
		assetCard.SetValue(AssetSelectCard.IsAssetProperty, true);
		assetCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedAsset", converter: (IValueConverter)FindStaticResource("IsNullConverter"), source: this));
		contentLayout.Children.Add(assetCard);

		// Selected vehicle
		var selectedAssetGrid = new Grid
		{
			Margin = (Thickness)FindStaticResource("StandardSpacingAll"),
			ColumnDefinitions = new ColumnDefinitionCollection(
				new ColumnDefinition(new GridLength(90, GridUnitType.Star)),
				new ColumnDefinition(new GridLength(10, GridUnitType.Star))),
		};
		selectedAssetGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedAsset", converter: (IValueConverter)FindStaticResource("IsNotNullConverter"), source: this));
		selectedAssetGrid.RowDefinitions = new RowDefinitionCollection(
			new RowDefinition(GridLength.Auto),
			new RowDefinition(GridLength.Auto),
			new RowDefinition(GridLength.Auto),
			new RowDefinition(GridLength.Auto));

		var assetItem = new ListItemWithImage();
		Grid.SetRow(assetItem, 0);
		Grid.SetColumn(assetItem, 0);
		assetItem.SetBinding(BindableObject.BindingContextProperty, "SelectedAsset");
		selectedAssetGrid.Children.Add(assetItem);

		var removeAssetLabel = new Label();
		Grid.SetRow(removeAssetLabel, 0);
		Grid.SetColumn(removeAssetLabel, 1);
		removeAssetLabel.Padding = (Thickness)FindStaticResource("QuarterSpacingAll");
		removeAssetLabel.AutomationId = "RemoveAssetButton";
		removeAssetLabel.HorizontalOptions = LayoutOptions.End;
		removeAssetLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("IconLabelSmall"));
		removeAssetLabel.SetValue(Label.TextProperty, FindStaticResource("CloseIcon"));
		removeAssetLabel.SetValue(Label.TextColorProperty, FindStaticResource("Secondary"));
		removeAssetLabel.VerticalOptions = LayoutOptions.Center;
		var removeAssetTap = new TapGestureRecognizer();
		removeAssetTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("RemoveAssetCommand", source: this));
		removeAssetLabel.GestureRecognizers.Add(removeAssetTap);
		selectedAssetGrid.Children.Add(removeAssetLabel);

		var repairItem = new ListItemWithBadge();
		Grid.SetRow(repairItem, 1);
		Grid.SetColumnSpan(repairItem, 2);
		repairItem.Margin = (Thickness)FindStaticResource("QuarterSpacingTop");
		repairItem.SetBinding(BindableObject.BindingContextProperty, "SelectedAssetRepair");
		repairItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedAssetRepair", converter: (IValueConverter)FindStaticResource("IsNotNullConverter"), source: this));
		selectedAssetGrid.Children.Add(repairItem);

		var repairLine = new BoxView();
		Grid.SetRow(repairLine, 2);
		Grid.SetColumnSpan(repairLine, 2);
		repairLine.Margin = (Thickness)FindStaticResource("HalfSpacingVertical");
		repairLine.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedAssetRepair", converter: (IValueConverter)FindStaticResource("IsNotNullConverter"), source: this));
		repairLine.SetValue(VisualElement.StyleProperty, FindStaticResource("HorizontalLine"));
		selectedAssetGrid.Children.Add(repairLine);

		var statusGrid = new Grid();
		Grid.SetRow(statusGrid, 3);
		Grid.SetColumnSpan(statusGrid, 2);
		statusGrid.ColumnDefinitions = new ColumnDefinitionCollection(
			new ColumnDefinition(GridLength.Star),
			new ColumnDefinition(GridLength.Auto));
		statusGrid.RowDefinitions = new RowDefinitionCollection(
			new RowDefinition(GridLength.Auto));

		var statusItem = new ListItemWithStatus();
		Grid.SetRow(statusItem, 0);
		Grid.SetColumn(statusItem, 0);
		statusItem.SetBinding(BindableObject.BindingContextProperty, "SelectedAssetStatus");
		statusItem.HorizontalOptions = LayoutOptions.Start;
		statusItem.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedAssetStatus", converter: (IValueConverter)FindStaticResource("IsNotNullConverter"), source: this));
		statusGrid.Children.Add(statusItem);

		var vehicleCheckButton = new Button();
		Grid.SetRow(vehicleCheckButton, 0);
		Grid.SetColumn(vehicleCheckButton, 1);
		vehicleCheckButton.Margin = (Thickness)FindStaticResource("StandardSpacingBottom");
		vehicleCheckButton.SetBinding(Button.CommandProperty, new Binding("StartVehicleCheckCommand", source: this));
		vehicleCheckButton.HorizontalOptions = LayoutOptions.End;
		vehicleCheckButton.SetBinding(VisualElement.IsVisibleProperty, "IsVehicleCheckButtonVisible");
		vehicleCheckButton.SetValue(VisualElement.StyleProperty, FindStaticResource("InvertedWideRoundedButtonSmall"));
		vehicleCheckButton.SetBinding(Button.TextProperty, "VehicleCheckButtonText");
		vehicleCheckButton.VerticalOptions = LayoutOptions.End;
		statusGrid.Children.Add(vehicleCheckButton);

		selectedAssetGrid.Children.Add(statusGrid);
		contentLayout.Children.Add(selectedAssetGrid);

		var assetLine = new BoxView
		{
			Margin = (Thickness)FindStaticResource("HalfSpacingVertical"),
		};
		assetLine.SetValue(VisualElement.StyleProperty, FindStaticResource("HorizontalLine"));
		contentLayout.Children.Add(assetLine);

		// Trailer selection
		var trailerCard = new AssetSelectCard
		{
			Margin = new Thickness(0, 32, 0, 48),
		};
		trailerCard.SetBinding(AssetSelectCard.AddCommandProperty, new Binding("SelectTrailerCommand", source: this));
		trailerCard.SetDynamicResource(VisualElement.BackgroundProperty, "Background");
		trailerCard.SetValue(AssetSelectCard.IsAssetProperty, false);
		trailerCard.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedTrailers", converter: (IValueConverter)FindStaticResource("IsListNullOrEmptyConverter"), source: this));
		contentLayout.Children.Add(trailerCard);

		var addTrailerSection = new VerticalStackLayout
		{
			Margin = (Thickness)FindStaticResource("HalfSpacingVertical"),
		};
		addTrailerSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowAddTrailerSection", source: this));
		var addTrailerTap = new TapGestureRecognizer();
		addTrailerTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectTrailerCommand");
		addTrailerSection.GestureRecognizers.Add(addTrailerTap);

		var addTrailerRow = new HorizontalStackLayout
		{
			Margin = (Thickness)FindStaticResource("StandardSpacingRight"),
			HorizontalOptions = LayoutOptions.End,
		};

		var addTrailerLabel = new Label
		{
			Margin = new Thickness(5, 0),
		};
		addTrailerLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("H5Bold"));
		addTrailerLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindStaticResource("languageConverter"), source: "Add trailer"));
		addTrailerLabel.SetValue(Label.TextColorProperty, FindStaticResource("Accent"));
		addTrailerLabel.VerticalOptions = LayoutOptions.Center;
		addTrailerRow.Children.Add(addTrailerLabel);

		var chevronLabel = new Label();
		chevronLabel.SetDynamicResource(VisualElement.StyleProperty, "IconLabelSmall");
		chevronLabel.SetDynamicResource(Label.TextProperty, "ChevronRightIcon");
		chevronLabel.VerticalOptions = LayoutOptions.Center;
		addTrailerRow.Children.Add(chevronLabel);

		addTrailerSection.Children.Add(addTrailerRow);

		var addTrailerLine = new BoxView
		{
			Margin = (Thickness)FindStaticResource("HalfSpacingVertical"),
		};
		addTrailerLine.SetValue(VisualElement.StyleProperty, FindStaticResource("HorizontalLine"));
		addTrailerSection.Children.Add(addTrailerLine);

		contentLayout.Children.Add(addTrailerSection);

		// Selected trailers
		var trailersLayout = new FlexLayout();
		trailersLayout.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("SelectedTrailers", source: this));
		trailersLayout.Direction = FlexDirection.Column;
		trailersLayout.HorizontalOptions = LayoutOptions.Fill;
		trailersLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedTrailers", converter: (IValueConverter)FindStaticResource("IsListNotNullOrEmptyConverter"), source: this));
		trailersLayout.VerticalOptions = LayoutOptions.Center;
		BindableLayout.SetItemTemplate(trailersLayout, TrailerCardTemplate);
		contentLayout.Children.Add(trailersLayout);

		var scrollView = new ScrollView
		{
			Content = contentLayout,
		};

		var rootGrid = new Grid();
		rootGrid.Children.Add(scrollView);

		var busyIndicator = new ActivityIndicator
		{
			HorizontalOptions = LayoutOptions.Center,
		};
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
		busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
		busyIndicator.VerticalOptions = LayoutOptions.Center;
		busyIndicator.ZIndex = 99;
		busyIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "Muted");
		rootGrid.Children.Add(busyIndicator);

		refreshView.Content = rootGrid;
		Content = refreshView;
	}

	private object FindStaticResource(string key)
	{
		if (Resources.TryGetValue(key, out var value))
		{
			return value;
		}

		// Falls back to application-wide resources, and returns null when neither holds the key.
		if (Application.Current?.Resources.TryGetValue(key, out value) == true)
		{
			return value;
		}

		return null;
	}
}

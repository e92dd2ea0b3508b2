/*
 * Builds the page's visual tree in code: a header, a status and asset row, recorded-value rows
 * that hide when their value is null, a checklist bound to the view model's items, and a busy
 * indicator drawn over the page.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Layouts;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Controls;
using ValroLio.VehicleInspection.Mobile.ViewModels.Inspection;

namespace ValroLio.VehicleInspection.Mobile.Pages.Inspection;

public partial class InspectionRecordPage : ContentPageBase
{
	private InspectionRecordPage inspectionRecordPage;

	private void CollapsibleChecklistView_OnCollapsibleItemTapped(object sender, EventArgs e)
	{
	}

	private void InitializeComponent()
	{
		var nameScope = new NameScope();
		NameScope.SetNameScope(this, nameScope);
		((INameScope)nameScope).RegisterName("inspectionRecordPage", this);
		inspectionRecordPage = this;

		var isNotNullConverter = new IsNotNullConverter();
		Resources = new ResourceDictionary();
		Resources.Add("IsNotNullConverter", isNotNullConverter);

		var header = new Header();
		Grid.SetRow(header, 0);
		header.SetValue(VisualElement.BackgroundColorProperty, GetStaticResource("Background"));
		header.SetValue(Header.IconLeftProperty, GetStaticResource("ArrowLeftIcon"));
		header.SetBinding(Header.OnBackButtonCommandProperty, "BackButtonCommand");
		header.SetBinding(Header.PrimaryTextProperty, "HeaderText");
		header.SetBinding(Header.SecondaryTextProperty, "DescriptionText");

		var statusBadge = new StatusBadge
		{
			Margin = (Thickness)GetStaticResource("StandardSpacingRight"),
			HorizontalOptions = LayoutOptions.Start
		};
		Grid.SetColumn(statusBadge, 0);
		statusBadge.SetBinding(VisualElement.IsVisibleProperty, "InspectionRecordStatus", converter: isNotNullConverter);
		statusBadge.SetBinding(StatusBadge.StatusBadgeTypeProperty, "InspectionRecordStatus.StatusBadgeType");
		statusBadge.SetBinding(StatusBadge.StatusTextProperty, "InspectionRecordStatus.StatusText");

		var separator = new BoxView
		{
			Margin = new Thickness(8, 4),
			HorizontalOptions = LayoutOptions.Start,
			Style = (Style)GetStaticResource("VerticalLine"),
			VerticalOptions = LayoutOptions.Fill
		};
		Grid.SetColumn(separator, 1);
		separator.SetBinding(VisualElement.IsVisibleProperty, "InspectionRecordStatus", converter: isNotNullConverter);

		var assetItem = new ListItemWithImage
		{
			Margin = (Thickness)GetStaticResource("StandardSpacingLeft"),
			HorizontalOptions = LayoutOptions.Start
		};
		Grid.SetColumn(assetItem, 2);
		assetItem.SetBinding(BindableObject.BindingContextProperty, "SelectedAsset");

		var statusGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star)
			}
		};
		statusGrid.Children.Add(statusBadge);
		statusGrid.Children.Add(separator);
		statusGrid.Children.Add(assetItem);

		var completedDateItem = CreateValueListItem("RecordedCompletedDate", isNotNullConverter);
		completedDateItem.SetValue(ListItemWithValueAndLine.ShowLineProperty, false);

		var recordedValues = new VerticalStackLayout
		{
			Margin = (Thickness)GetStaticResource("StandardSpacingTop")
		};
		recordedValues.Children.Add(completedDateItem);
		recordedValues.Children.Add(CreateValueListItem("RecordedInspector", isNotNullConverter));
		recordedValues.Children.Add(CreateValueListItem("RecordedReporter", isNotNullConverter));
		recordedValues.Children.Add(CreateValueListItem("RecordedInspectionDuration", isNotNullConverter));
		recordedValues.Children.Add(CreateValueListItem("RecordedOdometer", isNotNullConverter));
		recordedValues.Children.Add(CreateValueListItem("RecordedHubometer", isNotNullConverter));
		recordedValues.Children.Add(CreateValueListItem("RecordedEngineHours", isNotNullConverter));

		var checklistLayout = new FlexLayout
		{
			Direction = FlexDirection.Column,
			HorizontalOptions = LayoutOptions.Fill,
			VerticalOptions = LayoutOptions.FillAndExpand
		};
		checklistLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "Background");
		checklistLayout.SetBinding(BindableLayout.ItemsSourceProperty, "CollapsibleListItemModels");
		BindableLayout.SetItemTemplate(checklistLayout, CreateCheckListItemTemplate());

		var checklistGrid = new Grid
		{
			Margin = (Thickness)GetStaticResource("StandardSpacingVertical")
		};
		checklistGrid.Children.Add(checklistLayout);

		var contentStack = new VerticalStackLayout
		{
			Margin = new Thickness(16, 16, 16, 0)
		};
		contentStack.Children.Add(statusGrid);
		contentStack.Children.Add(recordedValues);
		contentStack.Children.Add(checklistGrid);

		var scrollView = new ScrollView
		{
			Content = contentStack
		};
		Grid.SetRow(scrollView, 1);

		var pageGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};
		pageGrid.Children.Add(header);
		pageGrid.Children.Add(scrollView);

		var activityIndicator = new ActivityIndicator
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			ZIndex = 99
		};
		activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
		activityIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
		activityIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "Muted");

		var rootGrid = new Grid();
		rootGrid.Children.Add(pageGrid);
		rootGrid.Children.Add(activityIndicator);

		Content = rootGrid;
	}

	private static ListItemWithValueAndLine CreateValueListItem(string path, IValueConverter visibilityConverter)
	{
		var item = new ListItemWithValueAndLine();
		// The same path drives visibility and content, so a row appears only when its value is
		// non-null.
		item.SetBinding(VisualElement.IsVisibleProperty, path, converter: visibilityConverter);
		item.SetBinding(ListItemWithValueAndLine.ListItemProperty, path);
		return item;
	}

	private object GetStaticResource(string key)
	{
		// Page resources take precedence; application-wide resources are the fallback.
		if (Resources.TryGetValue(key, out var value))
			return value;
		Application.Current?.Resources.TryGetValue(key, out value);
		return value;
	}
}

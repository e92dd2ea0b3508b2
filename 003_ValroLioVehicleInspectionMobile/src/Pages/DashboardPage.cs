/*
 * Builds the signed-in dashboard in code: a header whose right icon runs the menu command, two tab
 * buttons, and one grid cell holding the home and history views on top of each other. Switching
 * tabs shows one view, hides the other and dims the inactive button. The choice is recorded in
 * TabViewNavigationState so that OnAppearing can restore it. The history view model is initialised
 * the first time its tab is shown.
 */
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Core.Pages;
using ValroLio.VehicleInspection.Mobile.Constants;
using ValroLio.VehicleInspection.Mobile.ViewModels;

namespace ValroLio.VehicleInspection.Mobile.Pages;

/// <summary>
/// The page after sign-in: a home tab (HomePage, on the DashboardViewModel) and a history tab
/// (HistoryView, on the HistoryViewModel, initialised when first shown).
/// </summary>
public class DashboardPage : ContentPageBase
{
    private readonly HistoryViewModel _historyViewModel;
    private readonly HomePage _home;
    private readonly HistoryView _history;
    private readonly Button _homeTab;
    private readonly Button _historyTab;

    public DashboardPage(DashboardViewModel viewModel, HistoryViewModel historyViewModel)
    {
        BindingContext = viewModel;
        _historyViewModel = historyViewModel;

        var header = new Header { PrimaryText = "Vehicle inspection".Translate(), ShowLine = false };
        header.SetDynamicResource(Header.IconRightOneProperty, "MenuIcon");
        header.SetBinding(Header.OnRightOneCommandProperty, nameof(BaseViewModel.NavigateToMenuCommand));

        _homeTab = CreateTab("Home", false);
        _historyTab = CreateTab("History", true);

        // HomePage gets no BindingContext of its own, so it inherits DashboardViewModel from the
        // page.
        _home = new HomePage();
        // Each HomePage property is bound to the view model path of the same name. A property left
        // out of BoundProperties, or a view model member with a different name, stays unbound.
        foreach (var property in HomePage.BoundProperties)
        {
            _home.SetBinding(property, property.PropertyName);
        }
        // The history view gets its own context, so its bindings resolve against HistoryViewModel.
        // It starts hidden until ShowTab picks it.
        _history = new HistoryView { BindingContext = historyViewModel, IsVisible = false };

        var tabs = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }, Children = { _homeTab, _historyTab } };
        Grid.SetColumn(_historyTab, 1);
        Grid.SetRow(tabs, 1);
        var content = new Grid { Children = { _home, _history } };
        Grid.SetRow(content, 2);

        // Rows: a fixed 75-unit header, the tab buttons at their natural height, and the rest for
        // the content.
        Content = new Grid
        {
            RowDefinitions = { new RowDefinition(new GridLength(75)), new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
            Children = { header, tabs, content }
        };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // Reapplies the tab last chosen. The choice is read through the type name, so it lives
        // outside this page, and coming back to the dashboard reopens the history tab if that tab
        // was showing.
        ShowTab(TabViewNavigationState.IsHistoryPageVisible);
    }

    private Button CreateTab(string text, bool history)
    {
        var tab = new Button { Text = text.Translate(), Command = new Command(() => ShowTab(history)) };
        tab.SetDynamicResource(StyleProperty, "PopupButton");
        return tab;
    }

    /// <summary>
    /// Called both from the tab commands and from OnAppearing, which is why it is async void rather
    /// than returning a Task.
    /// </summary>
    private async void ShowTab(bool history)
    {
        TabViewNavigationState.IsHistoryPageVisible = history;
        _home.IsVisible = !history;
        _history.IsVisible = history;
        _homeTab.Opacity = history ? 0.5 : 1;
        _historyTab.Opacity = history ? 1 : 0.5;

        // IsInitialized is set only after InitializeAsync returns. Later showings of the history
        // tab skip the initialisation.
        if (history && !_historyViewModel.IsInitialized)
        {
            await _historyViewModel.InitializeAsync();
            _historyViewModel.IsInitialized = true;
        }
    }
}

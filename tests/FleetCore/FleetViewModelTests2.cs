/*
 * Runs the fleet app's view models end to end. Each test signs in, opens a screen through the
 * MvvmCross navigation service and awaits its commands as a view would. It then checks what the
 * view model exposes and what the API client or managers report. To drive a picker, a test starts
 * the parent command without awaiting it, takes the opened picker, selects or saves there, and
 * only then awaits the held task. xUnit runs the tests of the shared "FleetData" collection one at
 * a time.
 */
using System.Reactive.Linq;
using System.Windows.Input;
using Akavache;
using FleetPlatform;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core;
using MenuItem = TalsaTix.Fleet.Common.MenuItem;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Routers;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Dashboard;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.Navigation;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Core.ViewModels.Notifications;
using TalsaTix.Fleet.Core.ViewModels.RegionalSettings;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using Tests.FleetData;
using Xunit;
using Screen = FleetHost.Screen;

namespace Tests.FleetCore;

/// <summary>App on the platform stand-ins, signed in to the fleet API stand-in: each area's view model opened through navigation
/// (Prepare/Initialize run), its commands awaited as the view runs them, then what the view would show and what the API stored.</summary>
[Collection("FleetData")]
public sealed class FleetViewModelTests2(FleetApiProcess api) : FleetAppTests(api), IClassFixture<FleetApiProcess>
{
    /// <summary>
    /// Every test signs in through the base class's screen with one fixed password; only the user
    /// name varies, and the permission theory passes the non-admin account.
    /// </summary>
    private Task SignInAsync(string user = "admin@kestrel.example") => _screen.SignInAsync(user, "Fleet#2025", null);
    /// <summary>
    /// Awaiting ExecuteAsync lets the asserts see the state after the command's work, which
    /// ICommand.Execute cannot offer because it returns void; the cast throws if the command is not
    /// an MvvmCross async command.
    /// </summary>
    private static Task Run(ICommand command) => ((IMvxAsyncCommand)command).ExecuteAsync();
    /// <summary>
    /// T is inferred from the argument, so the cast targets the async command of that parameter
    /// type and fails at run time for a command built on another type.
    /// </summary>
    private static Task Run<T>(ICommand command, T parameter) => ((IMvxAsyncCommand<T>)command).ExecuteAsync(parameter);

    // The screen a command opened (navigation shows it once its Initialize has run).
    private async Task<T> Opened<T>() where T : class, IMvxViewModel
    {
        await Until(() => _screen.Top is T);
        // The cast repeats the awaited check; if another screen had become top in between, it
        // would throw.
        return (T)_screen.Top;
    }

    // ---- Notifications and notification rules ----

    [Fact]
    public async Task NotificationsListNewestFirstUnderDayHeaderMarksReadOnTapShowsOnMapAndDeletesSelection()
    {
        await SignInAsync();
        MapParameter shownOnMap = null;
        // The using scope ends the subscription with the test; the handler keeps only a
        // MapParameter sender and stores null for any other sender.
        using var token = Mvx.Resolve<IMvxMessenger>().Subscribe<MapRefreshMessage>(m => shownOnMap = m.Sender as MapParameter);
        await _nav.Navigate<NotificationsViewModel>();
        var vm = await Opened<NotificationsViewModel>();
        // Loading continues after Initialize, so the test waits until the list exists and
        // IsLoading is false before reading it.
        await Until(() => vm.NotificationList != null && !vm.IsLoading);

        // The first row is a day header, so the notification rows are read with OfType from here
        // on.
        Assert.IsType<NotificationHeaderViewModel>(vm.NotificationList[0]);
        var firstPage = new[] { "Harsh braking", "Excessive idle", "Over revving" };
        Assert.Equal(firstPage, vm.NotificationList.OfType<NotificationViewModel>().Select(n => n.EventName));
        Assert.Equal(2, vm.SharedContext.NotificationCount);
        // More is what is older than the oldest shown (none here): appended after the shown page, which stays.
        await Run(vm.LoadMoreCommand);
        Assert.Equal(firstPage, vm.NotificationList.OfType<NotificationViewModel>().Select(n => n.EventName));
        // The assert follows the setter with no await, so the list is filtered within the setter.
        vm.ReadFilter = NotificationRead.Unread;
        Assert.Equal(2, vm.NotificationList.OfType<NotificationViewModel>().Count());

        // Newest first puts "Harsh braking" at the top.
        var braking = vm.NotificationList.OfType<NotificationViewModel>().First();
        await Run(vm.SelectNotificationCommand, braking);
        Assert.True(braking.IsRead);
        // The ?? defaults 0 and true make the tuple fail if no MapRefreshMessage arrived. A
        // passing run shows the count going from 2 to 1 and the map being told about asset 2003 as
        // a non-driver.
        Assert.Equal((1, 2003L, false), (vm.SharedContext.NotificationCount, shownOnMap?.FavouriteId ?? 0, shownOnMap?.IsDriver ?? true));

        vm.ReadFilter = NotificationRead.All;
        // The first Delete enters delete mode, so the next selection marks a row instead of
        // opening it; the second Delete removes the marked row and leaves the mode.
        await Run(vm.DeleteCommand);
        Assert.True(vm.SharedContext.IsDeleteMode);
        await Run(vm.SelectNotificationCommand, vm.NotificationList.OfType<NotificationViewModel>().Single(n => n.EventName == "Over revving"));
        await Run(vm.DeleteCommand);
        Assert.False(vm.SharedContext.IsDeleteMode);
        Assert.Equal(new[] { "Harsh braking", "Excessive idle" }, vm.NotificationList.OfType<NotificationViewModel>().Select(n => n.EventName));

        await Run(vm.RefreshCommand);
        Assert.Equal(new[] { true, false }, vm.NotificationList.OfType<NotificationViewModel>().Select(n => n.IsRead));

        // Opened again (as a tab selection does), the screen lists what was fetched before.
        await _nav.Navigate<NotificationsViewModel>();
        // The `shown != vm` clause keeps the wait from passing on the earlier instance, which is
        // also a loaded NotificationsViewModel.
        await Until(() => _screen.Top is NotificationsViewModel { NotificationList: not null, IsLoading: false } shown && shown != vm);
        var again = (NotificationsViewModel)_screen.Top;
        Assert.Equal(new[] { "Harsh braking", "Excessive idle" }, again.NotificationList.OfType<NotificationViewModel>().Select(n => n.EventName));
    }

    [Fact]
    public async Task NotificationRuleEditorRefusesEmptyNameThenSavesPickedAssetsAndEventsIntoTheRulesList()
    {
        await SignInAsync();
        await _nav.Navigate<NotificationRulesViewModel>();
        var rules = await Opened<NotificationRulesViewModel>();
        await Until(() => rules.NotificationRuleList != null && !rules.IsLoading);
        Assert.Equal(new[] { "Speeding vans" }, rules.NotificationRuleList.Select(r => r.NotificationName));

        var adding = Run(rules.AddRuleCommand);
        var rule = await Opened<NotificationRuleViewModel>();
        // The rule type picker lists each type once, though some have several names.
        Assert.Equal(new[] { NotificationRuleType.Assets, NotificationRuleType.Drivers, NotificationRuleType.Assetwithdrivers, NotificationRuleType.DurationWithinLocation },
            rule.RuleItems.Select(r => r.RuleType));
        var picking = Run(rule.SelectAssetsCommand);
        var assets = await Opened<NotificationAssetSelectionViewModel>();
        // SelectedCommand is a plain tap that needs no await; the picker saves its choice only
        // through SaveCommand.
        assets.SelectedCommand.Execute(assets.AssetList.Single(a => a.Name == "Car 01"));
        await Run(assets.SaveCommand);
        await picking;
        picking = Run(rule.SelectEventsCommand);
        var events = await Opened<NotificationEventSelectionViewModel>();
        events.SelectedCommand.Execute(events.EventList.Single(e => e.Name == "Harsh braking"));
        await Run(events.SaveCommand);
        await picking;

        // A save with no name keeps the editor on top and stores a FieldRequired error keyed by
        // the property name.
        await Run(rule.SaveCommand);
        Assert.Same(rule, _screen.Top);
        Assert.Equal(LanguageResolver.FieldRequired, rule.Errors[nameof(rule.NotificationName)].Message);
        rule.NotificationName = "Car braking";
        await Run(rule.SaveCommand);
        await adding;
        Assert.Same(rules, _screen.Top);
        var saved = rules.NotificationRuleList.Single(r => r.NotificationName == "Car braking");
        Assert.Equal(2, rules.NotificationRuleList.Count);
        // Assert.Single checks for exactly one id and returns it, so the tuple compares asset 2004
        // and event 11 directly.
        Assert.Equal((2004L, 11L), (Assert.Single(saved.AssetIds), Assert.Single(saved.EventIds)));
    }

    // ---- Fuel purchases and costs ----

    [Fact]
    public async Task FuelPurchaseAndCostRefuseMissingFieldsThenSaveWithPickedTypeIntoTheAssetTimeline()
    {
        await SignInAsync();
        await _nav.Navigate<FuelPurchaseViewModel, List<long>>([2002]);
        var fuel = await Opened<FuelPurchaseViewModel>();
        fuel.TransactionCurrencyValue = "61.40";
        fuel.OdometerValue = "61600";
        await Run(fuel.SaveCommand);
        // Amount and odometer are set, but a missing volume alone makes IsValid false and keeps
        // the screen open.
        Assert.Equal((false, LanguageResolver.FieldRequired), (fuel.IsValid, fuel.Errors[nameof(fuel.VolumeString)].Message));
        Assert.Same(fuel, _screen.Top);
        fuel.VolumeString = "45.5";
        await Run(fuel.SaveCommand);
        // After a valid save the purchase screen is no longer on top.
        Assert.IsNotType<FuelPurchaseViewModel>(_screen.Top);

        await _nav.Navigate<CostsViewModel, List<long>>([2002]);
        var cost = await Opened<CostsViewModel>();
        // The property is read and discarded, as a view binding would read it, before any input is
        // set.
        _ = cost.OnInputError;
        cost.TransactionAmount = "25,5";
        cost.Comments = "Car wash";
        await Run(cost.SaveCommand);
        Assert.Equal(LanguageResolver.FieldRequired, cost.Errors[nameof(cost.TransactionType)].Message);
        // Cost type is the only missing field, so the type picker is opened and its selection
        // alone closes it, with no save command.
        var picking = Run(cost.CostTypeCommand);
        var types = await Opened<CostTypeViewModel>();
        types.SelectedItem = types.FilteredList.Single(t => t.Name == "Service");
        await picking;
        await Run(cost.SaveCommand);
        Assert.IsNotType<CostsViewModel>(_screen.Top);

        var timeline = await Mvx.Resolve<ITripManager>().FetchTripsForAsset(2002);
        // Asset 2002 already has purchase 6102 in its timeline, so the new purchase is the one
        // with any other id.
        var bought = timeline.OfType<FuelPurchaseItemViewModel>().Single(f => f.Id != 6102);
        var spent = timeline.OfType<CostViewModel>().Single();
        // "61.40" becomes 61.40m in USD, and the volume keeps the text "45.5" as entered.
        Assert.Equal((61.40m, "USD", "45.5"), (bought.Amount, bought.TransactionCurrency.CurrencyCode, bought.Volume.Value));
        Assert.Equal((25.5m, "Service", "Car wash"), (spent.Amount, spent.CostTypeDescription, spent.Comments));
    }

    [Fact]
    public async Task EditingAFuelPurchaseStoredInLitresShowsLitresForAGallonUser()
    {
        await SignInAsync();
        // The profile is switched to Imperial before the screen opens, so any unit choice made
        // during loading sees gallons as the user's unit.
        Mvx.Resolve<IUserSettings>().UserProfile.MeasurementType = MeasurementType.Imperial;
        await _nav.Navigate<FuelPurchaseViewModel, List<long>>([2001, 6101]);
        var fuel = await Opened<FuelPurchaseViewModel>();
        // The existing purchase loads asynchronously, so the test waits until IsLoading is false.
        await Until(() => !fuel.IsLoading);
        // The stored litres value 55.2 is shown unconverted, with the litres option selected
        // despite the Imperial profile.
        Assert.Equal(("55.2", true), (fuel.VolumeString, fuel.LitresSelected));
    }

    // ---- Create asset and commission its device ----

    [Fact]
    public async Task CreateAssetRefusesTakenRegistrationThenSavesAndCommissionsUnitAfterRefusingInvalidImei()
    {
        await SignInAsync();
        var creating = _nav.Navigate<CreateAssetViewModel, (long, bool), AssetViewModel>((0, false));
        var vm = await Opened<CreateAssetViewModel>();
        Assert.False(vm.EditMode);
        var picking = Run(vm.AssetTypeCommand);
        var types = await Opened<AssetTypeSelectionViewModel>();
        types.SelectedItem = types.FilteredList.Single(t => t.Name == "Van");
        await picking;
        await Run(vm.TrackingIconCommand);
        // The tracking icon screen is saved with whatever it preselected.
        await Run((await Opened<TrackingIconViewModel>()).SaveCommand);
        // A config group picked for a new asset goes with the asset, not its unit (it has none yet).
        picking = Run(vm.ConfigGroupCommand);
        var groups = await Opened<ConfigGroupViewModel>();
        groups.SelectedItem = groups.FilteredList.Single(g => g.Name == "HighFrequency");
        await picking;
        vm.Name = "Van 03";
        vm.RegistrationNo = "KL21 ABC";
        await Run(vm.SaveCommand);
        // "KL21 ABC" is already in use, so the save is refused with RegNumberNotUnique and the
        // screen stays in create mode.
        Assert.Equal(LanguageResolver.RegNumberNotUnique, vm.Errors[nameof(vm.RegistrationNo)].Message);
        Assert.False(vm.EditMode);

        vm.RegistrationNo = "KL25 NEW";
        await Run(vm.SaveCommand);
        // A successful create turns EditMode on and IsAssetDetailsSelected off, and assigns the
        // AssetId used below.
        Assert.True(vm.EditMode);
        Assert.False(vm.IsAssetDetailsSelected);
        var assetId = vm.Asset.AssetId;
        Assert.Contains(await Mvx.Resolve<IAssetManager>().FetchAssets(true, 0), a => a.Id == assetId && a.Name == "Van 03" && a.RegistrationNo == "KL25 NEW" && a.ConfigGroup.Id == "2");

        vm.Imei = "356938035642008";
        vm.Asset.OdometerValue = "1200";
        await Run(vm.RegisterUnitCommand);
        // The first IMEI is refused with IMEINumberMustBeValid and the unit stays unregistered.
        Assert.Equal((false, LanguageResolver.IMEINumberMustBeValid), (vm.IsUnitRegistered, vm.Errors[nameof(vm.Imei)].Message));
        vm.Imei = "490154203237518";
        await Run(vm.RegisterUnitCommand);
        Assert.True(vm.IsUnitRegistered);
        // Toasts are recorded in Shown as text behind a "[toast] " prefix.
        Assert.Contains("[toast] " + LanguageResolver.UnitRegisterSuccess, Shown);
        Assert.True(await Mvx.Resolve<ITalsaTixFleetMobileApiClient>().IsAssetDeviceCommissionedAsync(assetId));
        await _nav.Close(vm);
        await creating;

        // A commissioned asset whose only change is its config group: Save runs and the unit gets the picked group.
        var editing = _nav.Navigate<CreateAssetViewModel, (long, bool), AssetViewModel>((2001, false));
        vm = await Opened<CreateAssetViewModel>();
        picking = Run(vm.ConfigGroupCommand);
        groups = await Opened<ConfigGroupViewModel>();
        groups.SelectedItem = groups.FilteredList.Single(g => g.Name == "HighFrequency");
        await picking;
        // The wait covers the picker closing and the asset taking group "2"; saving earlier would
        // send the old group.
        await Until(() => _screen.Top == vm && vm.Asset.ConfigGroup?.Id == "2");
        await Run(vm.SaveCommand);
        Assert.Equal(2, (await Mvx.Resolve<ITalsaTixFleetMobileApiClient>().GetAssetDeviceDetailByIdAsync(2001)).ConfigGroupId);
        await editing;
    }

    // ---- Asset and driver selections ----

    // A stored selected item, unticked after the all option was ticked: with one other item unticked first so that
    // all can be ticked, the save leaves every item but that one selected.
    private static void UntickAfterTickingAll<T>(IList<T> list, Func<T, bool> isAll, Func<T, bool> isSelected, Action<T> tap)
    {
        // The item is the first selected entry that is not the all option.
        var item = list.First(x => !isAll(x) && isSelected(x));
        // The other entry is any non-all entry except that item, ticked or not.
        var other = list.First(x => !isAll(x) && !ReferenceEquals(x, item));
        // If every entry is ticked, unticking one first lets the tap on all tick them all.
        // Example: with A, B and C ticked, untick B, tap all to tick A, B and C, then untick A,
        // leaving B and C.
        if (isSelected(other)) tap(other);
        tap(list.Single(isAll));
        tap(item);
    }

    [Fact]
    public async Task SelectionsSaveAnItemUntickedAfterTickingAll()
    {
        await SignInAsync();
        var organisations = Mvx.Resolve<IOrganisationManager>();

        var closing = _nav.Navigate<DriversViewModel, ViewModelState>(ViewModelState.View);
        var drivers = await Opened<DriversViewModel>();
        // More than two rows guarantees the all option plus at least two real entries for the
        // helper.
        await Until(() => drivers.DriverList?.Count > 2 && !drivers.IsLoading);
        UntickAfterTickingAll(drivers.DriverList, d => d.AllOption, d => d.Selected, d => drivers.SelectedCommand.Execute(d));
        await Run(drivers.SaveCommand);
        await closing;
        // The expected count is the real entries minus the one unticked; for example, four drivers
        // leave three selected.
        Assert.Equal(drivers.DriverList.Count(d => !d.AllOption) - 1, await organisations.GetSelectedDriverCount());

        closing = _nav.Navigate<AssetsViewModel, ViewModelState>(ViewModelState.View);
        var assets = await Opened<AssetsViewModel>();
        await Until(() => assets.AssetList?.Count > 2 && !assets.IsLoading);
        UntickAfterTickingAll(assets.AssetList, a => a.AllOption, a => a.Selected, a => assets.SelectedCommand.Execute(a));
        await Run(assets.SaveCommand);
        await closing;
        Assert.Equal(assets.AssetList.Count(a => !a.AllOption) - 1, await organisations.GetSelectedAssetCount());
    }

    // ---- Dashboard widgets ----

    // As the dashboard's view does: each widget sets up its graph, then the graphs load.
    private static Task LoadWidgetsAsync(DashboardViewModel vm)
    {
        // The widget types are not named here, so dynamic binds SetupWidget at run time and throws
        // if a member is missing.
        foreach (dynamic item in vm.DashboardItems)
        {
            item.MainWidget.SetupWidget();
            item.DetailsWidget.SetupWidget();
        }
        // Graph data is loaded only after every widget has been set up.
        return vm.LoadGraphData();
    }

    private async Task PickDateAsync(DashboardViewModel vm, SelectedDateType type)
    {
        var picking = Run(vm.DateSelectionCommand);
        var dates = await Opened<DashboardDateSelectionViewModel>();
        dates.SelectedItem = dates.FilteredList.Single(d => d.DateType == type);
        await picking;
        // The dashboard shows the picked entry's display name, not its date type.
        Assert.Equal(dates.SelectedItem.Name, vm.SelectedDateType);
    }

    [Fact]
    public async Task DashboardShowsSitesAndThisYearsDrivingEventsAndTripDistancesThenTodayWithoutTripsShowsNoData()
    {
        await SignInAsync();
        await _nav.Navigate<DashboardViewModel>();
        var vm = await Opened<DashboardViewModel>();
        await Until(() => vm.SelectedSiteText != null);
        // The text is the site count, 3, followed by the localized sites title.
        Assert.Equal($"3 {LanguageResolver.SitesSelectionViewTitle}", vm.SelectedSiteText);
        var events = ((dynamic)vm.DashboardItems[0]).MainWidget;
        var distances = ((dynamic)vm.DashboardItems[1]).MainWidget;

        await PickDateAsync(vm, SelectedDateType.ThisYear);
        await LoadWidgetsAsync(vm);
        // On January 1 the two days before today fall in last year, so "this year" has no trips
        // and both graphs stay hidden.
        var hasTrips = DateTime.Today.DayOfYear > 1; // the seeded trips and events are on the two days before today
        Assert.Equal(hasTrips, (bool)events.ShowGraph);
        Assert.Equal(hasTrips, (bool)distances.ShowGraph);
        // Value1 lists the event counts, with one category counted twice and four others once
        // each.
        if (hasTrips) Assert.Equal(new[] { 2.0, 1, 1, 1, 1 }, ((IEnumerable<dynamic>)events.DataList).Select(d => (double)d.Value1));

        await PickDateAsync(vm, SelectedDateType.Today);
        await LoadWidgetsAsync(vm);
        // With no trips today the graph is hidden and the empty message is shown.
        Assert.Equal((false, LanguageResolver.NoDataCurrentlyAvailable), ((bool)events.ShowGraph, (string)events.EmptyMessage));
    }

    // ---- Regional and profile settings ----

    [Fact]
    public async Task RegionalSettingsShowTheProfileAndSaveOnlyAChangedProfileWhichTheServerStores()
    {
        await SignInAsync();
        // Sign-in stores the regional selections in the background; the screen lists them from the cache.
        await FleetDataHost.WaitUntil(async () => await Mvx.Resolve<ISettingsManager>().GetDisplayFormatList() != null);
        await _nav.Navigate<RegionalAndProfileSettingsViewModel>();
        var vm = await Opened<RegionalAndProfileSettingsViewModel>();
        Assert.Equal(("GB", "Metric", 2057L, false), (vm.Country.Code, vm.MeasurementUnitType.Name, vm.DisplayFormat.Id, vm.DisplayTimezone));
        // Save stays disabled while the shown profile is unchanged.
        Assert.False(vm.SaveCommand.CanExecute(null));

        var picking = Run(vm.MeasurementTypeCommand);
        var units = await Opened<MeasurementUnitTypeViewModel>();
        units.SelectedItem = units.FilteredList.Single(u => u.Name == "Imperial");
        await picking;
        // This toggles the timezone flag from false to true; together with the unit change it
        // enables Save.
        vm.DisplayTimezoneCommand.Execute();
        Assert.True(vm.SaveCommand.CanExecute(null));
        await Run(vm.SaveCommand);
        Assert.IsNotType<RegionalAndProfileSettingsViewModel>(_screen.Top);
        // The user record is read back from the API to confirm that the server stored both
        // changes.
        var stored = await Mvx.Resolve<ITalsaTixFleetMobileApiClient>().GetSystemUserByIdAsync(4001);
        Assert.Equal((MeasurementType.Imperial, true), (stored.MeasurementType, stored.ShowTimezoneAbbreviations));
        // The cached local profile is updated as well, not just the server's copy.
        Assert.Equal(MeasurementType.Imperial, Mvx.Resolve<IUserSettings>().UserProfile.MeasurementType);
    }

    // ---- Navigation and tabs ----

    [Fact]
    public async Task TabsFollowPermissionsAndIdiomSwitchScreensAndMenuOpensSettingsThenLogoutReturnsToSignIn()
    {
        await SignInAsync();
        var frame = _screen.Screens.OfType<NavigationViewModel>().Single();
        var tabs = frame.TabsRouter;
        // The tabs are sorted by their order value, so the assert also fixes their order.
        Assert.Equal(new[] { TabRoute.Dashboard, TabRoute.FleetOverview, TabRoute.Map, TabRoute.Notifications, TabRoute.Menu },
            tabs.TabRoutes.OrderBy(t => t.Value).Select(t => t.Key));
        // After sign-in the fleet overview tab is active and its screen is on top.
        Assert.Equal(TabRoute.FleetOverview, tabs.ActiveTab.Key);
        Assert.IsType<FleetOverviewViewModel>(_screen.Top);

        await tabs.SelectTabWithNavigationCommand.ExecuteAsync(TabRoute.Notifications);
        Assert.IsType<NotificationsViewModel>(_screen.Top);
        Assert.Equal((TabRoute.Notifications, TabRoute.FleetOverview), (tabs.ActiveTab.Key, tabs.PreviousTab.Key));
        await tabs.SelectTabWithNavigationCommand.ExecuteAsync(TabRoute.Menu);
        // Choosing the Menu tab changes the active tab but leaves the notifications screen on top.
        Assert.Equal((TabRoute.Menu, typeof(NotificationsViewModel)), (tabs.ActiveTab.Key, _screen.Top.GetType()));

        Assert.Equal(new[] { MenuItem.Selections, MenuItem.Manage, MenuItem.Settings, MenuItem.Logout }, frame.OverflowMenuItems.Select(m => m.MenuItem));
        // Manage has one submenu entry, and that entry opens the notification rules.
        Assert.IsType<NotificationRulesViewModel>(frame.OverflowMenuItems[1].SubMenuItems.Single().NavigateTo);
        await Run(frame.OverflowMenuItems.Single(m => m.MenuItem == MenuItem.Settings).ItemSelectedCommand);
        Assert.IsType<RegionalAndProfileSettingsViewModel>(_screen.Top);

        // Logout is a plain call; the sign-in screen is then awaited, the active tab is reset to
        // Unknown and IsLoggedIn becomes false.
        frame.LogoutFromMenu();
        await Opened<LoginViewModel>();
        Assert.Equal((TabRoute.Unknown, false), (tabs.ActiveTab.Key, Mvx.Resolve<IUserSettings>().IsLoggedIn));
    }

    // ---- Permissions ----

    [Theory]
    [InlineData("admin@kestrel.example", true)]
    [InlineData("user@kestrel.example", false)]
    public async Task AssetManagementFollowsTheUserTypeWhileSiteChecksComeFromTheServer(string user, bool isAdmin)
    {
        await SignInAsync(user);
        var overview = Assert.IsType<FleetOverviewViewModel>(_screen.Top);
        // The overview loads after sign-in, so the test waits for a non-empty list and IsLoading
        // false.
        await Until(() => overview.AllList?.Count > 0 && !overview.IsLoading);
        // Create-asset rights follow the user type: the app bar button, the global permission and
        // unit registration on "Truck 01" all match isAdmin.
        Assert.Equal(isAdmin, overview.AppBarButtons.Single(b => b.PermissionId == CorePermissions.CanCreateAssets.Id).IsVisible);
        Assert.Equal(isAdmin, overview.PermissionManager.GlobalPermissions[CorePermissions.CanCreateAssets.Id]);
        // StartsWith is used because the listed name carries more text after "Truck 01".
        Assert.Equal(isAdmin, overview.AllList.Single(f => f.Name.StartsWith("Truck 01")).CanRegister);

        await Run(overview.FavouriteSelectedCommand, overview.AllList.Single(f => f.Name.StartsWith("Van 01")));
        var detail = await Opened<FavouriteDetailViewModel>();
        // Site permissions arrive from the server after the detail screen opens, so the test waits
        // for the key; both users may create costs and fuel.
        await Until(() => detail.Permissions.ContainsKey(SharedPermissionConstants.CAN_CREATE_COST_AND_FUEL.Id));
        Assert.True(detail.Permissions[SharedPermissionConstants.CAN_CREATE_COST_AND_FUEL.Id]);
    }
}

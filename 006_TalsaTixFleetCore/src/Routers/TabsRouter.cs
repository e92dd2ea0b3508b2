/*
 * Decides which bottom tabs the signed-in user gets and which one is active, and starts the view
 * model navigations behind them. Permission flags from the permission manager feed GetTabRoutes,
 * which numbers the allowed tabs from zero. TabRoutes caches that result until setup or reset
 * clears it. Setup and first-tab navigation both refresh the flags, pick a starting tab and
 * navigate. The selection commands move ActiveTab and PreviousTab and can also navigate to the
 * matching view model.
 */
namespace TalsaTix.Fleet.Core.Routers
{
    using TalsaTix.Fleet.Core.Helpers;
    using TalsaTix.Fleet.Core.Helpers.Interfaces;
    using TalsaTix.Fleet.Core.Managers;
    using TalsaTix.Fleet.Core.Routers.Interfaces;
    using TalsaTix.Fleet.Core.ViewModels.Dashboard;
    using TalsaTix.Fleet.Core.ViewModels.Favourites;
    using TalsaTix.Fleet.Core.ViewModels.Maps;
    using TalsaTix.Fleet.Core.ViewModels.Menu;
    using TalsaTix.Fleet.Core.ViewModels.Notifications;
    using TalsaTix.Fleet.Data.Settings;
    using TalsaTix.Fleet.Utilities.Platform.Application;
    using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
    using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.Maui.Devices;

    public class TabsRouter : ITabsRouter
    {
        private readonly ISharedContext sharedContext;

        private readonly IPermissionManager permissionManager;

        private readonly IMvxNavigationService navigationService;

        private readonly IApplicationConfiguration applicationConfiguration;

        private readonly INotificationManager notificationManager;

        private readonly IMvxLog logProvider;

        private readonly IUserSettings userSettings;

        /// <summary>
        /// Cache behind TabRoutes. Null means the next read rebuilds it, and the rebuild also
        /// refreshes the permission flags.
        /// </summary>
        private Dictionary<TabRoute, int> tabRoutes;

        public TabsRouter(
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService,
            IApplicationConfiguration applicationConfiguration,
            INotificationManager notificationManager,
            ISharedContext sharedContext,
            IPermissionManager permissionManager,
            IUserSettings userSettings)
        {
            this.sharedContext = sharedContext;

            this.permissionManager = permissionManager;
            this.navigationService = navigationService;
            this.applicationConfiguration = applicationConfiguration;
            this.notificationManager = notificationManager;
            this.logProvider = logProvider.GetLogFor<TabsRouter>();
            this.userSettings = userSettings;

            this.NavigateForFirstTabCommand = new MvxAsyncCommand(this.OnNavigateToFirstTabAsync);
            this.SetupTabsCommand = new MvxAsyncCommand(this.OnSetupTabsAsync);
            this.SelectTabWithNavigationCommand = new MvxAsyncCommand<TabRoute>(this.OnSelectTabWithNavigationAsync);
            this.SelectTabCommand = new MvxCommand<TabRoute>(this.OnSelectTab);
            this.ResetSelectedTabCommand = new MvxCommand(this.OnResetSelectedTab);
        }

        /// <summary>
        /// These three flags hold the result of the last permission check and are stale until
        /// CheckForDriverOnlyLogin runs; each method here that reads them calls it first.
        /// </summary>
        private bool _canReadNotifications { get; set; }

        private bool _canReadAssetTrips { get; set; }

        private bool _canReadDriverTrips { get; set; }

        public Dictionary<TabRoute, int> TabRoutes
        {
            get
            {
                // Builds on first read: the ?? assignment stores the dictionary, so later reads
                // get the same instance until a handler sets the field back to null.
                return this.tabRoutes ?? (this.tabRoutes = this.GetTabRoutes());
            }
        }

        public KeyValuePair<TabRoute, int> ActiveTab { get; private set; }

        public KeyValuePair<TabRoute, int> PreviousTab { get; private set; }

        public IMvxAsyncCommand NavigateForFirstTabCommand { get; }

        public IMvxAsyncCommand SetupTabsCommand { get; }

        public bool IsDriverOnlyLogin { get; }

        public IMvxAsyncCommand<TabRoute> SelectTabWithNavigationCommand { get; }

        public IMvxCommand<TabRoute> SelectTabCommand { get; }

        public IMvxCommand ResetSelectedTabCommand { get; }

        /// <summary>
        /// Picks one starting tab by priority: Notifications when the static flag asks for it and
        /// the user may read them, then FleetOverview when either trip permission is granted, else
        /// Map or the first tab. It navigates only to the chosen tab's view model.
        /// </summary>
        private async Task OnNavigateToFirstTabAsync()
        {
            this.CheckForDriverOnlyLogin();
            if (SharedContextStatic.NavigateToNotifications && this._canReadNotifications)
            {
                // Notifications is only in TabRoutes when the user can read notifications.
                this.ActiveTab = this.TabRoutes.Single(x => x.Key == TabRoute.Notifications);
                await this.navigationService.Navigate<NotificationsViewModel>().ConfigureAwait(false);
            }
            else if (this._canReadAssetTrips || this._canReadDriverTrips)
            {
                this.ActiveTab = this.TabRoutes.Single(x => x.Key == TabRoute.FleetOverview);
                // The driver list is shown when the user can read driver trips and either cannot
                // read asset trips or is typed as Driver. For example, both permissions with a
                // non-driver type leaves the flag untouched. This router only ever sets the flag
                // to true.
                if (this._canReadDriverTrips && (!this._canReadAssetTrips || this.userSettings.SystemUserType == CoreEnums.SystemUserType.Driver)) this.sharedContext.IsShowingDrivers = true;
                await this.navigationService.Navigate<FleetOverviewViewModel>().ConfigureAwait(false);
            }
            else
            {
                this.ActiveTab = this.TabRoutes.ContainsKey(TabRoute.Map) ? this.TabRoutes.Single(x => x.Key == TabRoute.Map) : this.TabRoutes.First(x => x.Value == 0);
                // Map is only added on phones, so on other idioms the first tab is selected.
                await this.navigationService.NavigateForMapAllFavourites().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Refreshes the three permission flags from the permission manager, passing
        /// sharedContext.IsLight, and traces the values; it changes no tab state.
        /// </summary>
        private void CheckForDriverOnlyLogin()
        {
            this._canReadNotifications = this.permissionManager.AuthorizeByPermissionId(CorePermissions.CAN_READ_NOTIFICATIONS.Id, this.sharedContext.IsLight);
            this._canReadAssetTrips = this.permissionManager.AuthorizeByPermissionId(CorePermissions.CAN_READ_ASSET_TRIPS.Id, this.sharedContext.IsLight);
            this._canReadDriverTrips = this.permissionManager.AuthorizeByPermissionId(CorePermissions.CAN_READ_DRIVER_TRIPS.Id, this.sharedContext.IsLight);
            this.logProvider.Trace($"CanReadNotifications: {_canReadNotifications}, CanReadAssetTrips: {_canReadAssetTrips}, CanReadDriverTrips: {_canReadDriverTrips}");
        }

        /// <summary>
        /// Rebuilds the tab set from fresh permissions and starts the navigation for every tab at
        /// once, in the order GetTabRoutes numbers them, with OverflowMenuPlaceholderViewModel for
        /// Menu.
        /// </summary>
        private Task OnSetupTabsAsync()
        {
            // Reset the tabs, so the role permissions are re-checked.
            this.tabRoutes = null;

            this.CheckForDriverOnlyLogin();
            var taskList = new List<Task>();
            // Map is the default choice. FleetOverview and then Notifications override it below,
            // so the last rule that matches wins.
            var tabToSelect = TabRoute.Map;

            if (this.sharedContext.IsLight && DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                taskList.Add(this.navigationService.Navigate<DashboardViewModel>());
            }

            if (this._canReadAssetTrips || this._canReadDriverTrips)
            {
                if (this._canReadDriverTrips && (!this._canReadAssetTrips || this.userSettings.SystemUserType == CoreEnums.SystemUserType.Driver)) this.sharedContext.IsShowingDrivers = true;

                taskList.Add(this.navigationService.Navigate<FleetOverviewViewModel>());
                tabToSelect = TabRoute.FleetOverview;
            }

            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                taskList.Add(this.navigationService.NavigateForMapAllFavourites());
            }

            if (this._canReadNotifications)
            {
                taskList.Add(this.navigationService.Navigate<NotificationsViewModel>());
                if (SharedContextStatic.NavigateToNotifications)
                {
                    tabToSelect = TabRoute.Notifications;
                }
            }

            // Menu is always a tab, so its placeholder is always navigated.
            taskList.Add(this.navigationService.Navigate<OverflowMenuPlaceholderViewModel>());

            // Reading TabRoutes here rebuilds it, because the cache was cleared above. If the
            // chosen tab is absent, index 0 is used. A tablet user with no trip or notification
            // permission keeps Map, which only phones get, so Menu at index 0 becomes active.
            this.ActiveTab = this.TabRoutes.ContainsKey(tabToSelect) ? this.TabRoutes.Single(x => x.Key == tabToSelect) : this.TabRoutes.First(x => x.Value == 0);

            // ActiveTab is set before these navigations finish. The returned task completes when
            // all of them have, and faults if any of them does.
            return Task.WhenAll(taskList);
        }

        /// <summary>
        /// Moves the selection first, so a route missing from TabRoutes throws in OnSelectTab
        /// before any navigation starts.
        /// </summary>
        private Task OnSelectTabWithNavigationAsync(TabRoute route)
        {
            this.OnSelectTab(route);

            switch (route)
            {
                case TabRoute.Dashboard:
                    return this.navigationService.Navigate<DashboardViewModel>();

                case TabRoute.Map:
                    return this.navigationService.NavigateForMapAllFavourites();

                case TabRoute.Notifications:
                    return this.navigationService.Navigate<NotificationsViewModel>();
                    
                case TabRoute.FleetOverview:
                    return this.navigationService.Navigate<FleetOverviewViewModel>();

                // Menu changes only the selection and starts no navigation.
                case TabRoute.Menu:
                    return Task.CompletedTask;

                default:
                    throw new ArgumentOutOfRangeException(nameof(route), "No support tab route found.");
            }
        }

        /// <summary>
        /// Keeps one step of history: the old ActiveTab becomes PreviousTab. Single throws
        /// InvalidOperationException when the route is not among the current tabs.
        /// </summary>
        private void OnSelectTab(TabRoute route)
        {
            this.PreviousTab = this.ActiveTab;
            this.ActiveTab = this.TabRoutes.Single(x => x.Key == route);
        }

        private void OnResetSelectedTab()
        {
            // default gives a pair with the default TabRoute key and index 0, which can equal a
            // real tab's index. Clearing the cache forces the next TabRoutes read to rebuild from
            // fresh permissions.
            this.ActiveTab = default(KeyValuePair<TabRoute, int>);
            this.PreviousTab = default(KeyValuePair<TabRoute, int>);
            this.tabRoutes = null;
        }

        /// <summary>
        /// Lists the allowed tabs in a fixed order (Dashboard, FleetOverview, Map, Notifications,
        /// Menu) and numbers them from 0 in that order. Example: a phone user without IsLight who
        /// has driver-trip and notification rights gets FleetOverview 0, Map 1, Notifications 2,
        /// Menu 3.
        /// </summary>
        private Dictionary<TabRoute, int> GetTabRoutes()
        {
            this.CheckForDriverOnlyLogin();
            var routes = new Dictionary<TabRoute, int>();
            var tabsAvailableForRole = new List<TabRoute>();
            if (this.sharedContext.IsLight && DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                tabsAvailableForRole.Add(TabRoute.Dashboard);
            }
            if (this._canReadAssetTrips || this._canReadDriverTrips)
            {
                tabsAvailableForRole.Add(TabRoute.FleetOverview);
            }
            if (DeviceInfo.Idiom == DeviceIdiom.Phone)
            {
                tabsAvailableForRole.Add(TabRoute.Map);
            }
            if (this._canReadNotifications)
            {
                tabsAvailableForRole.Add(TabRoute.Notifications);
            }

            // Menu is added in every case, so the dictionary is never empty and a lookup for index
            // 0 always finds a tab.
            tabsAvailableForRole.Add(TabRoute.Menu);

            var index = 0;
            foreach (var tab in tabsAvailableForRole)
            {
                routes.Add(tab, index);
                index++;
            }

            return routes;
        }
    }
}

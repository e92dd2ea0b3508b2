/*
 * Drives the main navigation shell: it builds the overflow menu, routes push notifications to the
 * tabs and handles logout. Two menus are built, a premium one and a light one whose Manage entry
 * depends on the notification permission. OverflowMenuItems picks between them using the shared
 * context's IsLight flag each time it is read. The constructor subscribes to push events and
 * session expiry through the messenger. A push sets up the tabs on its first arrival and may later
 * switch to the notifications tab. Logout, from the menu or on session expiry, clears user
 * settings, caches, shared state and permissions, then navigates to login.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Helpers;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Routers;
using TalsaTix.Fleet.Core.Routers.Interfaces;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.Menu;
using TalsaTix.Fleet.Core.ViewModels.NotificationRules;
using TalsaTix.Fleet.Core.ViewModels.RegionalSettings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DeviceType = TalsaTix.Fleet.Common.DeviceType;
namespace TalsaTix.Fleet.Core.ViewModels.Navigation
{
    public class NavigationViewModel : BaseViewModel
    {
        /// <summary>
        /// Static so it outlives any instance; each new instance removes the previous subscription
        /// before adding its own, leaving one session-expiry handler registered through this field.
        /// </summary>
        private static MvxSubscriptionToken SessionTimeoutSubscription;
        private readonly ISharedContext _sharedContext;
        private readonly IPermissionManager _permissionManager;
        private readonly INotificationManager _notificationManager;
        private readonly IUserSettings _userSettings;
        private readonly IUserInteraction _userInteraction;
        private readonly IPositionManager _positionManager;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IEventManager _eventManager;
        private readonly IAuthenticationManager _authManager;
        private readonly IOrganisationManager _orgManager;
        private readonly IDataManager _dataManager;
        private readonly IMvxMessenger _messenger;
        private readonly IApplicationConfiguration _applicationConfiguration;
        private readonly IMvxLog _logProvider;
        /// <summary>
        /// Holds the push subscription on platforms other than iOS; a messenger subscription made
        /// with the default weak reference stays alive only while its token is referenced.
        /// </summary>
        protected MvxSubscriptionToken _pushEventToken;

        public ITabsRouter TabsRouter { get; }

        private List<OverflowMenuItemViewModel> _overflowMenuItemsPremium = new List<OverflowMenuItemViewModel>();
        private List<OverflowMenuItemViewModel> _overflowMenuItemsLight = new List<OverflowMenuItemViewModel>();
        private IMvxAsyncCommand _navigateForMapCommond;
        private object _locker = new object();
        private bool _mustNavigateToNotifications;

        public NavigationViewModel(
            ISharedContext sharedContext,
            IMvxMessenger messenger,
            IApplicationConfiguration appConfigService,
            INotificationManager notificationManager,
            IUserSettings userSettings,
            IUserInteraction userInteraction,
            IPositionManager positionManager,
            IAssetManager assetManager,
            IDriverManager driverManager,
            IEventManager eventManager,
            IAuthenticationManager authManager,
            IDataManager dataManager,
            IOrganisationManager orgManager,
            IPermissionManager permissionManager,
            ITabsRouter tabsRouter,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _permissionManager = permissionManager;
            _notificationManager = notificationManager;
            _userSettings = userSettings;
            _userInteraction = userInteraction;
            _positionManager = positionManager;
            _assetManager = assetManager;
            _driverManager = driverManager;
            _eventManager = eventManager;
            _authManager = authManager;
            _orgManager = orgManager;
            _dataManager = dataManager;
            _sharedContext = sharedContext;
            _applicationConfiguration = appConfigService;
            _messenger = messenger;
            _logProvider = logProvider.GetLogFor<NavigationViewModel>();

            TabsRouter = tabsRouter;

            // The push subscription depends on the platform, so each instance stores only one of
            // the two tokens.
            if (appConfigService.GetPlatformType() == PlatformType.iOS)
            {
                // On iOS the handler runs on the main thread and the token is stored on the
                // notification manager instead of on this instance.
                _notificationManager.PushEventToken = messenger.SubscribeOnMainThread<ShowPushEventMessage>(OnPushNotificationRecieved);
            }
            else
            {
                _pushEventToken = messenger.Subscribe<ShowPushEventMessage>(OnPushNotificationRecieved);
            }

            if (SessionTimeoutSubscription != null)
            {
                messenger.Unsubscribe<SessionExpiredMessage>(SessionTimeoutSubscription);
            }
            // The handler ignores the message contents and only calls HandleSessionExpiry.
            SessionTimeoutSubscription = messenger.Subscribe<SessionExpiredMessage>((message) => HandleSessionExpiry());
        }

        public override Task Initialize()
        {
            // Computed before SetupOverflowMenu, which reads the permission again before it builds
            // the menus.
            CanReadNotifications = _permissionManager.AuthorizeByPermissionId(CorePermissions.CAN_READ_NOTIFICATIONS.Id, _sharedContext.IsLight);
            
            SetupOverflowMenu();

            return base.Initialize();
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Requested again each time the view appears, so a changed profile picture permission
            // is picked up without recreating the view model.
            FetchPlatformPermission(CorePermissions.CAN_READ_PERSONAL_PROFILE_PIC.Id);
        }

        public void SetupOverflowMenu()
        {
            // Must be set before CreateLightMenu, which adds the Manage entry only when this is
            // true.
            CanReadNotifications = _permissionManager.AuthorizeByPermissionId(CorePermissions.CAN_READ_NOTIFICATIONS.Id, _sharedContext.IsLight);
            
            CreateLightMenu();
            // Both lists are rebuilt on each call, whatever the active mode, so OverflowMenuItems
            // can switch between them without another rebuild.
            CreatePremiumMenu();

            // Set after every rebuild; nothing in this class resets it.
            OverflowMenuRefreshed = true;
        }

        private void CreatePremiumMenu()
        {
            // Replacing the list rather than appending keeps repeated calls from duplicating
            // entries. Entries go in as Selections, Manage, Settings and Logout, and Manage with
            // its Alerts child is always included, whatever CanReadNotifications is.
            _overflowMenuItemsPremium = new List<OverflowMenuItemViewModel>();

            var selectionsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            var alertsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();  

            /// Selections 
            selectionsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            selectionsMenuItem.MenuItem = MenuItem.Selections;
            selectionsMenuItem.ItemType = MenuItemType.WithoutChildren;
            selectionsMenuItem.IconName = "ic_selections_green";
            OverflowMenuItemsPremium.Add(selectionsMenuItem);

            /// Manage menu
            var manageMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            manageMenuItem.MenuItem = MenuItem.Manage;
            manageMenuItem.ItemType = MenuItemType.WithoutChildren;
            manageMenuItem.IconName = "nav_icon_manage";

            /// Alerts menu
            alertsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            alertsMenuItem.MenuItem = MenuItem.Alerts;
            alertsMenuItem.ItemType = MenuItemType.SingleChild;
            // The target view model is resolved when the menu is built, not when the entry is
            // clicked.
            alertsMenuItem.NavigateTo = Mvx.Resolve<NotificationRulesViewModel>();

            // Alerts is a child of Manage, so a click on Manage completes without navigating and
            // only Alerts opens the notification rules.
            manageMenuItem.SubMenuItems.Add(alertsMenuItem);
            OverflowMenuItemsPremium.Add(manageMenuItem);

            /// Settings
            var settingsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            settingsMenuItem.MenuItem = MenuItem.Settings;
            settingsMenuItem.ItemType = MenuItemType.WithoutChildren;
            settingsMenuItem.IconName = "ic_settings_green";
            settingsMenuItem.NavigateTo = Mvx.Resolve<RegionalAndProfileSettingsViewModel>();
            OverflowMenuItemsPremium.Add(settingsMenuItem);

            /// Logout
            var logoutMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            logoutMenuItem.MenuItem = MenuItem.Logout;
            logoutMenuItem.ItemType = MenuItemType.WithoutChildren;
            logoutMenuItem.IconName = "nav_icon_logout";
            OverflowMenuItemsPremium.Add(logoutMenuItem);
        }

        private void CreateLightMenu()
        {
            // The light menu has the same layout as the premium one except that Manage is
            // conditional; without the notification permission it has three entries: Selections,
            // Settings and Logout.
            _overflowMenuItemsLight = new List<OverflowMenuItemViewModel>();

            var selectionsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            var alertsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();

            /// Selections menu
            selectionsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            selectionsMenuItem.MenuItem = MenuItem.Selections;
            selectionsMenuItem.ItemType = MenuItemType.WithoutChildren;
            selectionsMenuItem.IconName = "ic_selections_green";
            OverflowMenuItemsLight.Add(selectionsMenuItem);

            /// Manage menu          

            if (CanReadNotifications)
            {
                var manageMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
                manageMenuItem.MenuItem = MenuItem.Manage;
                manageMenuItem.ItemType = MenuItemType.WithoutChildren;
                manageMenuItem.IconName = "nav_icon_manage";

                /// Alerts menu
                alertsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
                alertsMenuItem.MenuItem = MenuItem.Alerts;
                alertsMenuItem.ItemType = MenuItemType.SingleChild;
                alertsMenuItem.NavigateTo = Mvx.Resolve<NotificationRulesViewModel>();

                manageMenuItem.SubMenuItems.Add(alertsMenuItem);
                OverflowMenuItemsLight.Add(manageMenuItem);               
            }

            /// Settings
            var settingsMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            settingsMenuItem.MenuItem = MenuItem.Settings;
            settingsMenuItem.ItemType = MenuItemType.WithoutChildren;
            settingsMenuItem.IconName = "ic_settings_green";
            settingsMenuItem.NavigateTo = Mvx.Resolve<RegionalAndProfileSettingsViewModel>();
            OverflowMenuItemsLight.Add(settingsMenuItem);

            /// Logout
            var logoutMenuItem = Mvx.IoCConstruct<OverflowMenuItemViewModel>();
            logoutMenuItem.MenuItem = MenuItem.Logout;
            logoutMenuItem.ItemType = MenuItemType.WithoutChildren;
            logoutMenuItem.IconName = "nav_icon_logout";
            OverflowMenuItemsLight.Add(logoutMenuItem);
        }

        public bool HasSelections => _userSettings.HasSelections;

        private List<OverflowMenuItemViewModel> OverflowMenuItemsPremium
        {
            get => _overflowMenuItemsPremium;
        }
        private List<OverflowMenuItemViewModel> OverflowMenuItemsLight
        {
            get => _overflowMenuItemsLight;
        }

        public List<OverflowMenuItemViewModel> OverflowMenuItems
        {
            get
            {
                // Read from the shared context on every access, so the returned list follows the
                // current mode.
                if (SharedContext.IsLight)
                {
                    return _overflowMenuItemsLight;
                }
                else
                {
                    return _overflowMenuItemsPremium;
                }
            }                
        }

        public bool OverflowMenuRefreshed { get; set; }

        public string ProfileUsername
        {
            get
            {
                var profile = _userSettings.UserProfile;
                // Each name fills one placeholder, with a space between them; a null name formats
                // as empty, so FirstName "Ann" with a null LastName gives "Ann ".
                return String.Format("{0} {1}", profile.FirstName, profile.LastName);
            }
        }

        public string SelectedOrgName
        {
            get
            {
                // Blocks the calling thread until the organisation has loaded; a null organisation
                // gives a null name.
                var selectedOrg = Task.Run(async () => await _orgManager.LoadSelectedOrganisation()).Result;
                return selectedOrg?.Name;
            }
        }

        /// <summary>
        /// Created on first access and cached, and it opens the map with all favourites through the
        /// navigation service.
        /// </summary>
        public IMvxAsyncCommand NavigateForMapCommond => _navigateForMapCommond ?? (_navigateForMapCommond = new MvxAsyncCommand(NavigateForMapAsync));

        public bool CanReadNotifications { get; private set; }

        private Task NavigateForMapAsync()
        {
            return NavigationService.NavigateForMapAllFavourites();
        }

        public void HandleSessionExpiry()
        {
            lock (_locker)
            {
                // Inside the lock, the first expiry message logs out and sets IsLoggedIn to false,
                // so later messages return here and only one toast is shown.
                if (_userSettings.IsLoggedIn == false) return;
                Logout();
                _userInteraction.ToastErrorAlert(LanguageResolver.SessionExpiredError, 4000);
            }
        }
        
        public void LogoutFromMenu()
        {
            // Only a logout from the menu vibrates; on session expiry the user gets the error
            // toast instead.
            Logout(true);
        }

        private void Logout(bool provideHapticFeedback = false)
        {
            if (provideHapticFeedback)
            {
                UserInteraction.Vibrate();
            }

            // The user flags and picture are cleared first, then each manager's cached data.
            _userSettings.AutoLogin = false;
            _userSettings.IsLoggedIn = false;
            _userSettings.UserPicture = null;

            _positionManager.ClearMapKey();
            _positionManager.InvalidateCache();
            _notificationManager.InvalidateCache();
            _assetManager.InvalidateCache();
            _driverManager.InvalidateCache();
            _eventManager.InvalidateCache();
            // The returned task is not awaited, so the remaining steps and the navigation run
            // while user data may still be clearing.
            _dataManager.ClearUserData().ConfigureAwait(false);

            _authManager.Logout();

            
            // Shared state, the selected tab and the global permission list are reset before
            // navigating, so the login screen starts with an empty permission list and a reset tab
            // selection.
            SharedContext.ResetSharedState();
            TabsRouter.ResetSelectedTabCommand.Execute();
            PermissionManager.GlobalPermissions.Clear();
            NavigationService.Navigate<LoginViewModel>();
        }

        public void UpdateProfilePermissions()
        {
            // Runs the same permission fetch as ViewAppearing, for callers that need it outside a
            // view appearance.
            FetchPlatformPermission(CorePermissions.CAN_READ_PERSONAL_PROFILE_PIC.Id);
        }

        public bool HasInitisedTabs { get; set; }

        public bool MustNavigateToNotifications
        {
            get => _mustNavigateToNotifications;
            // SetProperty raises a change only when the value differs.
            set => SetProperty(ref _mustNavigateToNotifications, value);
        }

        protected override void OnPushNotificationRecieved(ShowPushEventMessage message)
        {
            base.OnPushNotificationRecieved(message);
            // Resetting to false first means that setting it to true below raises a change even
            // when it was already true, so each routed push produces a change notification.
            MustNavigateToNotifications = false;
            _sharedContext.MustFetchNotifications = true;
            if (!HasInitisedTabs)
            {
                HasInitisedTabs = true;
                // The first push sets up the tabs instead of switching to notifications; the
                // command is started but not awaited.
                TabsRouter.SetupTabsCommand.ExecuteAsync();              
            }
            else if (SharedContextStatic.NavigateToNotifications)
            {
                // The tab switch and the flag change run on the main thread, because on non-iOS
                // platforms the handler is subscribed without main-thread delivery.
                InvokeOnMainThread(() =>
                {
                    TabsRouter.SelectTabCommand.Execute(TabRoute.Notifications);
                    MustNavigateToNotifications = true;
                }); 
            }
        }

        /// <summary>
        /// clear map trail as it was taking over when in the background on iOS
        /// </summary>
        public void ClearMapTrail()
        {
            // Device types other than phones publish nothing.
            if (_applicationConfiguration.GetDeviceType() == DeviceType.Phone)
            {
                _messenger.Publish(new MapStopActiveTrailMessage(this));
            }
        }
    }
}

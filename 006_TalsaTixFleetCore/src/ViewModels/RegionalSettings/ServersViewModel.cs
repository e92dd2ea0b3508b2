/*
 * Builds the list of servers the user can pick from and handles a pick. Initialize reads the
 * cached ServerUrls collection and fetches it again if it was never fetched. It then marks the
 * entry whose name matches the stored current server. Picking the current server just closes the
 * screen. Picking another server asks for confirmation, then logs out, clears local data, stores
 * the new server in user settings and opens the login screen. IsLoading wraps both flows, and
 * ServerHasChanged is reset on each Initialize and set only after a confirmed change.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.RegionalSettings
{
    public class ServersViewModel : BaseViewModel
    {
        #region Readonly Private Values
        private readonly IUserSettings _userSettings;
        private readonly IUserInteraction _userInteraction;
        private readonly IApplicationConfiguration _appCongigService;
        private readonly IPositionManager _positionManager;

        private readonly IDataManager _dataContext;
        private readonly IAuthenticationManager _authManager;
        #endregion

        #region Private Values
        private Server _selectedServer;
        private List<Server> _servers;
        #endregion

        public ServersViewModel(IUserSettings userSettings, IUserInteraction userInteraction, IApplicationConfiguration appConfigService, IPositionManager positionManager, IDataManager dataContext, IAuthenticationManager authManager, IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _userSettings = userSettings;
            _userInteraction = userInteraction;
            _appCongigService = appConfigService;
            _positionManager = positionManager;
            _dataContext = dataContext;
            _authManager = authManager;
            NavbarTitle = LanguageResolver.LoginSelectServer;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() =>
            AppBarButtonViewModelExtensions.CreateBackButtonOnlyList(this);

        public override async Task Initialize()
        {
            IsLoading = true;
            ServerHasChanged = false;

            // Starts from the cached collection, so a failed fetch still shows whatever was
            // cached, with a toast explaining the missing connection.
            var serverEnvironments = ServerUrls.Collection;

            if (!ServerUrls.Fetched)
            {
                var servers = await ServerUrls.RetryGetServers();

                if (servers != null)
                {
                    serverEnvironments = servers;
                }
                else
                {
                    _userInteraction.ToastErrorAlert(LanguageResolver.NoConnectionExceptionMessage, 4000);
                }
            }

            // Drops any entry whose name equals the "select server" prompt text. Each remaining
            // entry is wrapped in a new Server with IsSelected false, so no earlier selection
            // carries over.
            Servers = serverEnvironments
                .Where(s => s.Name != LanguageResolver.LoginSelectServer)
                .Select(s => new Server(s) { IsSelected = false }).ToList();

            // Matching is by Name only; if no entry matches, nothing is marked and SelectedServer
            // keeps its previous value.
            var selectedServerOption = Servers.Where(s => s.Name == _userSettings.CurrentServer.Name).Select(s => s).FirstOrDefault();
            if (selectedServerOption != null)
            {
                selectedServerOption.IsSelected = true;
                SelectedServer = selectedServerOption;
            }

            IsLoading = false;
        }

        #region Bindable Properties
        public bool ServerHasChanged { get; set; }
        public Server SelectedServer
        {
            get { return _selectedServer; }
            set
            {
                _selectedServer = value;
                RaisePropertyChanged(() => SelectedServer);
            }
        }

        public List<Server> Servers
        {
            // Created lazily, so a binding read before Initialize gets an empty list rather than
            // null.
            get { return _servers ?? (_servers = new List<Server>()); }
            set
            {
                _servers = value;
                RaisePropertyChanged(() => Servers);
            }
        }

        private MvxAsyncCommand<Server> _saveServer;
        /// <summary>
        /// The command is built on first access and reused afterwards.
        /// </summary>
        public ICommand SaveServerCommand => _saveServer = _saveServer ?? new MvxAsyncCommand<Server>(DoSaveSettingAsync);
        #endregion

        private async Task DoSaveSettingAsync(Server item)
        {
            IsLoading = true;
            UserInteraction.Vibrate();

            // Choosing the server that is already current, compared by Name, closes the screen
            // without logging out or asking for confirmation.
            if (_userSettings.CurrentServer != null && _userSettings.CurrentServer.Name == item.Name)
            {
                await NavigationService.Close(this).ConfigureAwait(false);
            }
            else
            {
                // The map refresh message is published on non-web devices before the dialog is
                // shown, so it goes out even if the user then cancels.
                if (_appCongigService.GetDeviceType() != DeviceType.Web)
                    Messenger.Publish(new MapRefreshMessage(new MapParameter(), false, false, false, false, true));

                var confirmed = await _userInteraction.ConfirmAsync(LanguageResolver.ChangeServerNotification, string.Empty, LanguageResolver.Ok, LanguageResolver.Cancel);
                if (confirmed)
                {
                    // The session is ended and local data cleared before the settings are pointed
                    // at the new server. The stored password is emptied, and
                    // ServerChangedFromSettings records that the switch came from this screen.
                    await _authManager.Logout().ConfigureAwait(false);

                    await _dataContext.ClearData().ConfigureAwait(false);

                    ServerHasChanged = true;
                    _userSettings.Password = string.Empty;
                    _userSettings.CurrentServer = item.ServerEnvironment;
                    _userSettings.ServerChangedFromSettings = true;
                    SelectedServer = item;
                    SelectedServer.IsSelected = true;
                    _positionManager.ClearMapKey();

                    // This screen is closed first and login is opened afterwards, so login
                    // replaces it rather than stacking on top.
                    await NavigationService.Close(this).ConfigureAwait(false);
                    await NavigationService.Navigate<Auth.LoginViewModel>().ConfigureAwait(false);
                    IsLoading = false;
                }
                else
                {
                    await NavigationService.Close(this).ConfigureAwait(false);
                }
            }

            IsLoading = false;
        }
    }
}

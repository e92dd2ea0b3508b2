/*
 * Lets the user pick a login server. The caller's current Server arrives as the navigation
 * parameter, the environment list comes from ServerUrls (cached, fetched with retry, or refreshed
 * on demand), and Servers is rebuilt with the previous choice marked again by name. A tap on
 * SaveServerCommand closes the screen and returns that Server, which
 * LoginViewModel.ShowServersAsync uses as its new SelectedServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Auth
{
    public class LoginServersViewModel : BaseViewModel<Server, Server>
    {
        private readonly IUserInteraction _userInteraction;
        private Server _selectedServer;
        private List<Server> _servers;
        private bool _serverHasChanged;
        private IMvxAsyncCommand<Server> _saveServer;

        public LoginServersViewModel(IUserInteraction userInteraction, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _userInteraction = userInteraction;
            NavbarTitle = LanguageResolver.ServerSelection;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public override async Task Initialize()
        {
            _serverHasChanged = false;
            // The field is set without a change notification. UpdateServerList reads it to find
            // the matching entry and raises SelectedServer only when it finds one.
            _selectedServer = NavigationParameter;
            IsLoading = true;
            MvxObservableCollection<ModelServerEnvironment> newServerList;

            // A cached collection is reused as is. Otherwise a retried fetch runs, and a null
            // result falls back to whatever ServerUrls.Collection holds, with a no-connection
            // toast.
            if (ServerUrls.Fetched)
            {
                 newServerList = ServerUrls.Collection;
            }
            else
            {
                 newServerList = await ServerUrls.RetryGetServers();
                if (newServerList == null)
                {
                    newServerList = ServerUrls.Collection;
                    _userInteraction.ToastErrorAlert(LanguageResolver.NoConnectionExceptionMessage);
                }
            }
            
            IsLoading = false;
            UpdateServerList(newServerList);
        }

        protected override async Task RefreshDataAsync()
        {
            IsRefreshing = true;
            var newServerList = await ServerUrls.RefreshServerList();
            
            // A null refresh result leaves the current Servers list untouched, so a failed refresh
            // never empties the screen.
            if (newServerList != null)
            {
                UpdateServerList(newServerList);
            }
            else
            {
                _userInteraction.ToastErrorAlert((LanguageResolver.NoConnectionExceptionMessage), 6000);
            }

            IsRefreshing = false;
        }

        public bool ServerHasChanged
        {
            get => _serverHasChanged;
            set
            {
                _serverHasChanged = value;
                RaisePropertyChanged(() => ServerHasChanged);
            }
        }

        public Server SelectedServer
        {
            get => _selectedServer;
            set
            {
                _selectedServer = value;
                RaisePropertyChanged(() => SelectedServer);
            }
        }

        public List<Server> Servers
        {
            get => _servers ?? (_servers = new List<Server>());
            set
            {
                _servers = value;
                RaisePropertyChanged(() => Servers);
            }
        }

        public IMvxAsyncCommand<Server> SaveServerCommand => _saveServer ?? (_saveServer = new MvxAsyncCommand<Server>(DoSaveSettingAsync));

        /// <summary>
        /// Sets ServerHasChanged, then passes the tapped Server as the close result that the
        /// caller's awaited Navigate call returns.
        /// </summary>
        private Task DoSaveSettingAsync(Server item)
        {
            UserInteraction.Vibrate();
            ServerHasChanged = true;
            return NavigationService.Close(this, item);
        }

        private void UpdateServerList(MvxObservableCollection<ModelServerEnvironment> newServerList)
        {
            // Entries named like the LoginSelectServer text are dropped. Each remaining
            // environment gets a new Server wrapper with IsSelected cleared, so no flag carries
            // over from an earlier list.
            Servers = newServerList
                .Where(s => s.Name != LanguageResolver.LoginSelectServer)
                .Select(s => new Server(s) { IsSelected = false })
                .ToList();

            if (_selectedServer != null)
            {
                // Matching uses the exact Name. If the parameter is "A" and the list holds "A" and
                // "B", the new "A" is flagged and becomes SelectedServer. With no match the method
                // returns, SelectedServer keeps the old object, and nothing is flagged.
                var selectedServerInNewList = Servers
                    .Where(s => s.Name == _selectedServer.Name)
                    .Select(s => s)
                    .FirstOrDefault();

                if (selectedServerInNewList == null) return;
                selectedServerInNewList.IsSelected = true;
                SelectedServer = selectedServerInNewList;
            }
        }
    }
}

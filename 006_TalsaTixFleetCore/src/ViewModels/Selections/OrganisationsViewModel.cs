/*
 * Lets the user pick an organisation from a loaded list and hands the choice back when the view
 * closes. Initialize loads the list through the organisation manager. The search text narrows that
 * list into a separate filtered collection. Setting SelectedItem or running SelectAndBackCommand
 * leads into SelectOrgAsync, which clears the previous selection flag, drops the position and
 * notification caches and announces the change. It then closes this view with SelectedItem as the
 * result and asks the map to refresh.
 */
using System;
using System.Linq;
using TalsaTix.Fleet.Core.ViewModels.Common;
using System.Windows.Input;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using Task = System.Threading.Tasks.Task;
using TalsaTix.Fleet.Utilities;

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    public class OrganisationsViewModel : BaseViewModel<string, OrganisationViewModel>
    {
        private readonly IOrganisationManager _organisationManager;
        private readonly IPositionManager _positionManager;
        private readonly INotificationManager _notificationManager;
        private readonly IApplicationConfiguration _appConfigService;
        private readonly IDataController _dataContext;
        private readonly IUserSettings _userSettings;
        private readonly IUserInteraction _userInteraction;
        private MvxObservableCollection<OrganisationViewModel> _orgList;
        private OrganisationViewModel _selectedItem;
        private string _searchString;
        /// <summary>
        /// Either the same instance as _orgList or a new collection built by SearchString;
        /// FilteredList only exposes it, so each change needs a manual property notification.
        /// </summary>
        private MvxObservableCollection<OrganisationViewModel> _filteredList;
        private MvxAsyncCommand<OrganisationViewModel> _selectAndBackCommand;

        public OrganisationsViewModel(IOrganisationManager organisationManager,
                                      IPositionManager positionManager,
                                      INotificationManager notificationManager,
                                      IApplicationConfiguration appConfigService,
                                      IDataController dataContext,
                                      IUserSettings userSettings,
                                      IUserInteraction userInteraction,
                                      IMvxLogProvider logProvider,
                                      IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _organisationManager = organisationManager;
            _positionManager = positionManager;
            _notificationManager = notificationManager;
            _appConfigService = appConfigService;
            _dataContext = dataContext;
            _userSettings = userSettings;
            _userInteraction = userInteraction;
        }

        /// <summary>
        /// The toolbar holds only a back button.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var toolbarItems = new MvxObservableCollection<AppBarButtonViewModel>();

            toolbarItems.Add(this.CreateBackButton());

            return toolbarItems;
        }

        public override Task Initialize()
        {
            // SharedContext.IsLight selects the companies wording instead of the organisations
            // wording.
            NavbarTitle = SharedContext.IsLight ? LanguageResolver.CompaniesSelectionViewTitle : LanguageResolver.OrganisationsSelectionViewTitle;

            return FetchOrgs(false);
        }
        
        /// <summary>
        /// isRefresh picks the busy flag (IsRefreshing for pull-to-refresh, IsLoading for the first
        /// load) and is also passed to the manager. The flag is cleared on success and on failure,
        /// and failures go to ErrorHandler instead of being rethrown.
        /// </summary>
        public async Task FetchOrgs(bool isRefresh = false)
        {
            if (isRefresh) IsRefreshing = true;
            else IsLoading = true;

            try
            {
                OrgList = await _organisationManager.LoadOrganisations(isRefresh, false).ConfigureAwait(false);

                // Assigned to the field, so the notification is raised by hand below; any current
                // SearchString is not reapplied to the newly loaded list.
                _filteredList = _orgList;

                RaisePropertyChanged(() => FilteredList);

                if (isRefresh) IsRefreshing = false;
                else IsLoading = false;
            }
            catch (Exception ex)
            {
                if (isRefresh) IsRefreshing = false;
                else IsLoading = false;

                ErrorHandler.HandleError("OrganisationViewModel failed to refresh organisations!", ex, GetType().Name, "FetchOrgs", true);
            }
        }

        /// <summary>
        /// Goes through FetchOrgs with isRefresh true, so IsRefreshing shows instead of IsLoading.
        /// </summary>
        protected override async Task RefreshDataAsync()
        {
            await FetchOrgs(true);
        }

        public MvxObservableCollection<OrganisationViewModel> OrgList
        {
            get { return _orgList; }
            set { SetProperty(ref _orgList, value); }
        }

        public OrganisationViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Null is ignored, and selection starts only when SetProperty reports a different
                // item, so choosing the current item again does nothing.
                if (!(value is null) && SetProperty(ref _selectedItem, value))
                {
                    // Hack to show loading animation before navigation action is performed
                    _ = Task.Run(async () =>
                    {
                        // Runs off the calling thread so the setter returns and the binding can
                        // show the loading state before selection and navigation finish; the
                        // task is discarded, so exceptions are handled here.
                        try
                        {
                            await SelectOrgAsync(_selectedItem).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            IsLoading = false;
                            ErrorHandler.HandleError("OrganisationViewModel failed to select organisation!", ex, GetType().Name, "SelectedItem", true);
                        }
                    });
                }
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get { return _searchString; }
            set
            {
                _searchString = value;

                // Case-insensitive substring match on Name: with "ab", an item named "Cabin" stays
                // because "cabin" contains "ab". Null or empty text shows the unfiltered list
                // instance itself.
                _filteredList = string.IsNullOrEmpty(value) ? _orgList : new MvxObservableCollection<OrganisationViewModel>(_orgList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<OrganisationViewModel> FilteredList => _filteredList;

        public ICommand SelectAndBackCommand
        {
            get
            {
                // Built on first read and reused afterwards; it calls SelectOrgAsync directly,
                // without the background task or catch block used by the SelectedItem setter.
                _selectAndBackCommand = _selectAndBackCommand ?? new MvxAsyncCommand<OrganisationViewModel>(SelectOrgAsync);

                return _selectAndBackCommand;
            }
        }

        private async Task SelectOrgAsync(OrganisationViewModel orgVm)
        {
            IsLoading = true;

            // The stored selection is matched to a list entry by Id and OrgId so that entry's
            // Selected flag can be cleared; if no entry matches, nothing changes.
            var currentOrg = await _organisationManager.LoadSelectedOrganisation().ConfigureAwait(false);

            if (currentOrg != null)
            {
                var currentOrgVm = _orgList.FirstOrDefault(o => o.OrgId == currentOrg.Id);
                if (!(currentOrgVm is null)) currentOrgVm.Selected = false;
            }

            // Writes the field, not the property, so the setter's background selection does not
            // start again and no change notification is raised.
            _selectedItem = orgVm;

            // A null argument, possible through the command, skips cache invalidation and the
            // favourite refresh but still closes the view.
            if (_selectedItem != null)
            {
                _positionManager.InvalidateCache();
                _notificationManager.InvalidateCache();
                Messenger.Publish(new RefreshFavouriteMessage(typeof(OrganisationViewModel), false));
            }

            IsLoading = false;
            UserInteraction.Vibrate();

            await NavigateBackAsync().ConfigureAwait(false);
        }

        private async Task NavigateBackAsync()
        {
            _appConfigService.GetDeviceType();

            // SelectedItem goes back to the caller as the result, and the map refresh message is
            // sent only after Close completes.
            await NavigationService.Close(this, SelectedItem).ConfigureAwait(false);

            Messenger.Publish(new MapRefreshMessage(new MapParameter(), false, false, false, false, true));
        }
    }
}

namespace TalsaTix.Fleet.Core.ViewModels.Selections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using TalsaTix.Fleet.Common;
    using TalsaTix.Fleet.Common.Enums;
    using TalsaTix.Fleet.Core.Managers;
    using TalsaTix.Fleet.Core.ViewModels.Common;
    using TalsaTix.Fleet.Core.ViewModels.Maps;
    using TalsaTix.Fleet.Language;
    using TalsaTix.Fleet.Utilities;
    using TalsaTix.Fleet.Utilities.Platform.Application;
    using MvvmCross;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;
    using MvvmCross.ViewModels;

    /// <summary>
    /// Sites the view model.
    /// </summary>
    public class SitesViewModel : BaseViewModel<ViewModelState>, ISelections
    {
        private readonly IOrganisationManager _organisationManager;
        private readonly IPositionManager _positionManager;
        private readonly IApplicationConfiguration _appConfigService;
        private OrganisationEntity _selectedOrg;

        private MvxObservableCollection<SiteViewModel> _siteList;

        private int _selectedCount;
        private string _searchString;
        private MvxObservableCollection<ISelection> _filteredList;

        private MvxCommand<SiteViewModel> _selectCommand;
        private MvxAsyncCommand _saveCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="SitesViewModel"/> class.
        /// </summary>
        /// <param name="organisationManager">Organisation manager.</param>
        /// <param name="positionManager">Position manager.</param>
        /// <param name="appConfigService">App config service.</param>
        /// <param name="logProvider">Log provider.</param>
        /// <param name="navigationService">Navigation service.</param>
        public SitesViewModel(
            IOrganisationManager organisationManager,
            IPositionManager positionManager,
            IApplicationConfiguration appConfigService,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            this._organisationManager = organisationManager;
            this._positionManager = positionManager;
            this._appConfigService = appConfigService;

            this.NavbarTitle = LanguageResolver.SitesSelectionViewTitle;
        }

        /// <summary>
        /// Occurs when initialize.
        /// </summary>
        public override async Task Initialize()
        {
            // Every later call depends on _selectedOrg.Id, so the organisation must load first.
            this._selectedOrg = await this._organisationManager.LoadSelectedOrganisation().ConfigureAwait(false);

            // Reads the stored count before the list loads, so the label shows saved selections
            // rather than the All row or unsaved taps.
            this._selectedCount = await this._organisationManager
                .GetSelectedSiteCount(this._selectedOrg.Id)
                .ConfigureAwait(false);

            await this.FetchSites().ConfigureAwait(false);

            this.RaisePropertyChanged(() => this.SelectedCount);
        }

        /// <summary>
        /// Create buttons on the app-bar
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var appBarButtonViewModels = new MvxObservableCollection<AppBarButtonViewModel>
                                             {
                                                 AppBarButtonViewModel.Create(
                                                     (int)AppBarButtonId.ButtonSave,
                                                     AppBarButtonType.Action,
                                                     AppBarButtonPosition.ActionBar,
                                                     // ReSharper disable once InvokeAsExtensionMethod
                                                     LanguageResolver.Save,
                                                     this.SaveCommand),
                                                 this.CreateBackButton()
                                             };

            return appBarButtonViewModels;
        }

        /// <summary>
        /// Fetch site list
        /// </summary>
        /// <param name="isRefresh">The is refresh.</param>
        public async Task FetchSites(bool isRefresh = false)
        {
            // show loading view
            if (isRefresh)
            {
                this.IsRefreshing = true;
            }
            else
            {
                this.IsLoading = true;
            }

            try
            {
                // Captured before SiteList is replaced below. The query is lazy, but it walks the
                // old collection object, which stays referenced here, so it still yields the old
                // selection when evaluated after the reload.
                var selectedIds = this.SiteList?.Where(x => x.Selected).Select(x => x.SiteId);

                // new list from database
                this.SiteList = await this._organisationManager.LoadSites(this._selectedOrg.Id, isRefresh);

                // add localized All to site list if it isn't added yet
                if (this._siteList.Count >= 1)
                {
                    // An All row may already be in the loaded list, so one is only built when none
                    // is found.
                    var allOption = this._siteList.FirstOrDefault(a => a.AllOption);

                    if (allOption == null)
                    {
                        var addAll = Mvx.IoCConstruct<SiteViewModel>();
                        addAll.Name = LanguageResolver.All;
                        addAll.AllOption = true;

                        var siteCount = await this._organisationManager.GetSiteCount(this._selectedOrg.Id);

                        // On refresh the stored count from the organisation manager is used,
                        // otherwise the flags of the freshly loaded rows. For example, 5 of 5
                        // sites selected marks All as selected; 0 of 0 or 4 of 5 leaves it
                        // unselected.
                        var selectedCount = isRefresh
                                                ? await this._organisationManager.GetSelectedSiteCount(this._selectedOrg.Id)
                                                : this.SiteList.Count(x => x.Selected);

                        addAll.Selected = selectedCount > 0 && (selectedCount == siteCount);

                        // All always sits at index 0, ahead of the real sites, and is only added
                        // once even when LoadSites already returns one.
                        this._siteList.Insert(0, addAll);
                    }
                }
                else
                {
                    // clear the site list if it is empty
                    this._siteList.Clear();
                }

                // restore selection after pull-to-refresh
                if (isRefresh)
                {
                    // On refresh the list is rebuilt and each row's Selected is reset from the ids
                    // captured before the reload, so a pull-to-refresh keeps the user's unsaved
                    // choices. A site that was not in the old list comes back unselected, and so
                    // does the All row, since it has no stored id match unless one exists.
                    this._siteList = new MvxObservableCollection<SiteViewModel>(
                        this.SiteList.Select(x =>
                                                 {
                                                     // SiteList still holds the same row objects as
                                                     // _siteList here, so Selected is set on those
                                                     // objects directly.
                                                     x.Selected = selectedIds != null && selectedIds.Contains(x.SiteId);
                                                     return x;
                                                 }));
                }

                // new filtered list
                this._filteredList = new MvxObservableCollection<ISelection>(this._siteList);
                this.RaisePropertyChanged(() => this.FilteredList);

                // hide loading
                if (isRefresh)
                {
                    this.IsRefreshing = false;
                }
                else
                {
                    this.IsLoading = false;
                }
            }
            catch (Exception e)
            {
                // hide loading view
                if (isRefresh)
                {
                    this.IsRefreshing = false;
                }
                else
                {
                    this.IsLoading = false;
                }

                // Failures are reported here and not rethrown, and the loading indicator is
                // already hidden above, so the screen stays usable.
                ErrorHandler.HandleError("SitesViewModel failed to refresh sites!", e, this.GetType().Name, nameof(this.FetchSites));
            }
        }

        /// <summary>
        /// Refresh data
        /// </summary>
        protected override async Task RefreshDataAsync()
        {
            await this.FetchSites(true);
        }

        #region Properties

        /// <summary>
        /// List of Site
        /// </summary>
        public MvxObservableCollection<SiteViewModel> SiteList
        {
            get
            {
                return this._siteList;
            }

            set
            {
                this._siteList = value;
                this.RaisePropertyChanged(() => this.SiteList);
            }
        }

        /// <summary>
        /// Selected count to be used on view
        /// </summary>
        public string SelectedCount => string.Format(LanguageResolver.SelectedSiteCount, this._selectedCount);

        /// <summary>
        /// Localized filter box text to be used on view
        /// </summary>
        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        /// <summary>
        /// Used to search from the search box
        /// </summary>
        public string SearchString
        {
            get
            {
                return this._searchString;
            }

            set
            {
                this._searchString = value;

                if (string.IsNullOrEmpty(value))
                {
                    // An empty or null search shows the whole list again, All row included.
                    this._filteredList = new MvxObservableCollection<ISelection>(this._siteList);
                }
                else
                {
                    // filter based on name
                    var result = this._siteList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()) || (!string.IsNullOrEmpty(o.BreadCrumb) && o.BreadCrumb.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                    // Matching ignores case and accepts either the name or the breadcrumb path. A
                    // row without a breadcrumb can only match on its name.
                    this._filteredList = new MvxObservableCollection<ISelection>(result);
                }

                this.RaisePropertyChanged(() => this.SearchString);
                this.RaisePropertyChanged(() => this.FilteredList);
            }
        }

        /// <summary>
        /// Gets the site list to be used on view.
        /// </summary>
        public MvxObservableCollection<ISelection> FilteredList => this._filteredList;

        /// <summary>
        /// Command for select
        /// </summary>
        public ICommand SelectedCommand => this._selectCommand ?? (this._selectCommand = new MvxCommand<SiteViewModel>(this.SelectSite));

        /// <summary>
        /// Command for saving the config
        /// </summary>
        public ICommand SaveCommand => this._saveCommand ?? (this._saveCommand = new MvxAsyncCommand(this.SaveAsync, () => !this.IsLoading));

        #endregion

        #region Command Functions

        /// <summary>
        /// Command function after user tapped on a list
        /// </summary>
        /// <param name="selectedSite">The selected site.</param>
        private void SelectSite(SiteViewModel selectedSite)
        {
            // The flag is raised while selections change, and SaveCommand can only run when
            // IsLoading is false.
            this.IsLoading = true;

            selectedSite.Selected = !selectedSite.Selected;

            // update corresponding entry on siteList for filter page
            var targetSite = this.SiteList.FirstOrDefault(x => x.SiteId == selectedSite.SiteId);
            if (targetSite != null)
            {
                targetSite.Selected = selectedSite.Selected;
            }

            if (selectedSite.AllOption)
            {
                // Choosing or clearing All applies that state to every real site, including ones
                // hidden by the current filter.
                foreach (var site in this.SiteList)
                {
                    if (!site.AllOption)
                    {
                        site.Selected = selectedSite.Selected;
                    }
                }
            }
            else
            {
                // when any site got deselected set `All` option to false too
                if (!selectedSite.Selected)
                {
                    // Every non-empty list carries an All row from FetchSites, so this lookup
                    // finds one whenever a real site is tapped.
                    this.SiteList.FirstOrDefault(s => s.AllOption).Selected = false;
                }
            }

            // get total selected count
            this._selectedCount = this.SiteList.Where(x => !x.AllOption).Count(x => x.Selected);

            // update localized string for selected sites
            this.RaisePropertyChanged(() => this.SelectedCount);

            // indicate some action occurred
            this.UserInteraction.Vibrate();

            this.IsLoading = false;
        }

        /// <summary>
        /// Save any changes made to the configuration
        /// </summary>
        private async Task SaveAsync()
        {
            try
            {
                this.IsLoading = true;

                this.UserInteraction.Vibrate();

                // Save sites to configuration DB
                await this._organisationManager.SaveAllSites(this.SiteList.ToList()).ConfigureAwait(false);

                // Invalidate position cache so reloads with selected sites
                this._positionManager.InvalidateCache();

                // get new total selected count
                this._selectedCount = await this._organisationManager.GetSelectedSiteCount(this._selectedOrg.Id);

                this.RaisePropertyChanged(() => this.SelectedCount);

                // Publish own message to refresh map
                var mapParameter = new MapParameter()
                                       {
                                           MapContentType = MapContentType.AllAsset
                                       };

                // The map reloads with all assets and favourites refresh, so both reflect the new
                // site set.
                this.Messenger.Publish(new MapRefreshMessage(mapParameter));
                this.Messenger.Publish(new RefreshFavouriteMessage(typeof(SitesViewModel)));

                // send message
                this.Messenger.Publish(new SelectionsChangeMessage(this, string.Empty));

                // back to parent view
                await this.NavigationService.Close(this).ConfigureAwait(false);
            }
            finally
            {
                // This runs even when the save fails, so the Save button does not stay disabled.
                this.IsLoading = false;
            }
        }


        #endregion
    }
}

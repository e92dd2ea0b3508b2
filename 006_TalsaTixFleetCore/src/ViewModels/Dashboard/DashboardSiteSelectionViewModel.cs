/*
 * Lets the user pick which sites the dashboard covers, from those of the selected organisation
 * that they may read. Initialize loads the organisation and calls FetchSites, which builds
 * SiteList from the loaded sites, the permission check and the saved selection. It also rebuilds
 * FilteredList, which the search box narrows by name. SelectSite toggles rows and keeps the
 * leading "All" row and the selected count in step with them. SaveAsync stores the chosen site ids
 * and closes the view, returning a title string to the caller.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
    public class DashboardSiteSelectionViewModel : BaseViewModel<string, string>, ISelections
    {
        private readonly IOrganisationManager _orgManager;
        private readonly IDashboardManager _dashboardManager;
        private OrganisationEntity selectedOrg;

        /// <summary>
        /// Full ordered list, with the "All" row first when it holds any sites; FilteredList is
        /// built from it.
        /// </summary>
        private MvxObservableCollection<SiteViewModel> siteList;
        private MvxObservableCollection<ISelection> filteredList;

        private string searchString;
        private MvxCommand<SiteViewModel> selectCommand;
        private MvxAsyncCommand saveCommand;
        private int selectedCount;

        public DashboardSiteSelectionViewModel(IOrganisationManager orgManager, IDashboardManager dashboardManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _orgManager = orgManager;
            _dashboardManager = dashboardManager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            var list = new MvxObservableCollection<AppBarButtonViewModel>();
            list.Add(AppBarButtonViewModel.Create(
                1, Fleet.Common.Enums.AppBarButtonType.Save,
                Fleet.Common.Enums.AppBarButtonPosition.Right,
                LanguageResolver.Save,
                SaveCommand));

            list.Add(this.CreateBackButton());
            return list;
        }

        public MvxObservableCollection<SiteViewModel> SiteList
        {
            get => siteList;
            set
            {
                siteList = value;
                RaisePropertyChanged(() => SiteList);
            }
        }

        /// <summary>
        /// Raises no change of its own, so each path that swaps filteredList raises FilteredList
        /// itself.
        /// </summary>
        public MvxObservableCollection<ISelection> FilteredList => filteredList;

        public string SearchString
        {
            get => searchString;
            set
            {
                searchString = value;
                // A null or empty search shows every row of SiteList again, including the "All"
                // row.
                if (string.IsNullOrEmpty(value))
                {
                    filteredList = new MvxObservableCollection<ISelection>(SiteList);
                }
                else
                {
                    // The match is a case-insensitive substring of Name; for example "nor" matches
                    // "North Depot".
                    var trimmedList = SiteList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant()));
                    filteredList = new MvxObservableCollection<ISelection>(trimmedList);
                }

                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public string FilterBoxLocalization => LanguageResolver.FilterBox;
        public override async Task Initialize()
        {
            NavbarTitle = LanguageResolver.Selections;
            IsLoading = true;

            try
            {
                // Without a selected organisation there is nothing to load, so only the loading
                // flag is cleared.
                selectedOrg = await _orgManager.LoadSelectedOrganisation();
                if (selectedOrg != null)
                {
                    await FetchSites();
                }
                else
                {
                    IsLoading = false;
                }
            }
            catch (System.Exception e)
            {
                ErrorHandler.HandleError(e);
                IsLoading = false;
            }
        }

        /// <summary>
        /// With isRefresh true it drives IsRefreshing instead of IsLoading and passes the refresh
        /// flag to LoadSites. It then re-applies the selection that was on screen before the
        /// refresh.
        /// </summary>
        public async Task FetchSites(bool isRefresh = false)
        {
            if (isRefresh)
            {
                IsRefreshing = true;
            }
            else
            {
                IsLoading = true;
            }

            try
            {
                // Taken from the list as it stands before it is rebuilt, so a refresh can restore
                // the user's unsaved choices.
                var selectedIds = SiteList?.Where(x => x.Selected).Select(x => x.SiteId);

                MvxObservableCollection<SiteViewModel> allSites = await _orgManager.LoadSites(selectedOrg.Id, isRefresh).ConfigureAwait(false);

                var sitePermissions = await PermissionManager
                    .AuthorizeByPermissionAndGroupIdsAsync(CorePermissions.CAN_READ_SITES.Id, allSites.Select(x => x.SiteId).ToList())
                    .ConfigureAwait(false);

                // A site is kept only if the permission result has an entry with its SiteId as key
                // and the value true. Every kept site starts unselected before the saved selection
                // is applied.
                var filteredSites = allSites.Where(site => sitePermissions.Any(permission => site.SiteId == permission.Key && permission.Value == true))
                                            .Select(site => { site.Selected = false; return site; })
                                            .ToList();
                // Saved ids with no matching permitted site are skipped.
                var siteIds = await _dashboardManager.GetDashboardSiteSelections().ConfigureAwait(false);
                if (siteIds != null && siteIds.Count > 0)
                {
                    foreach (var siteId in siteIds)
                    {
                        var fSite = filteredSites.FirstOrDefault(x => x.SiteId == siteId);
                        if (fSite != null)
                        {
                            fSite.Selected = true;
                        }
                    }
                }

                // Selected sites come first, then the rest, each group sorted by name.
                SiteList = new MvxObservableCollection<SiteViewModel>(filteredSites.OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                if (SiteList.Count >= 1)
                {
                    if (SiteList.FirstOrDefault(a => a.AllOption) == null)
                    {
                        var allOption = Mvx.IoCConstruct<SiteViewModel>();
                        allOption.Name = LanguageResolver.All;
                        allOption.AllOption = true;
                        // "All" starts ticked when the number of saved ids equals the number of
                        // listed sites; for example 3 saved ids and 3 sites gives true, 2 and 3
                        // gives false.
                        allOption.Selected = siteIds != null && siteIds.Count == SiteList.Count;
                        SiteList.Insert(0, allOption);
                    }

                }
                else
                {
                    SiteList.Clear();
                }

                if (isRefresh)
                {
                    // Each row, "All" included, is ticked only if its SiteId was among the ids
                    // selected before the refresh.
                    this.siteList = new MvxObservableCollection<SiteViewModel>(SiteList.Select(x =>
                    {
                        x.Selected = selectedIds != null && selectedIds.Contains(x.SiteId);
                        return x;
                    }));
                }

                // The "All" row is left out of the count shown to the user.
                this.selectedCount = siteList.Count(x => x.Selected && !x.AllOption);
                RaisePropertyChanged(() => SelectedCount);

                // Rebuilt from the full list, so any search text no longer narrows the rows shown.
                this.filteredList = new MvxObservableCollection<ISelection>(SiteList);
                RaisePropertyChanged(() => FilteredList);
                if (isRefresh)
                {
                    IsRefreshing = false;
                }
                else
                {
                    IsLoading = false;
                }
            }
            catch (System.Exception e)
            {
                ErrorHandler.HandleError(e);
                if (isRefresh)
                {
                    IsRefreshing = false;
                }
                else
                {
                    IsLoading = false;
                }
            }
        }

        protected override async Task RefreshDataAsync()
        {
            await FetchSites(true);
        }

        public ICommand SelectedCommand =>
            selectCommand ??= new MvxCommand<SiteViewModel>(SelectSite);

        public ICommand SaveCommand =>
            saveCommand ??= new MvxAsyncCommand(SaveAsync, () => !IsLoading, false);
        public string SelectedCount => string.Format(LanguageResolver.SelectedSiteCount, selectedCount);

        /// <summary>
        /// Toggles the tapped row and copies its new state onto the SiteList row with the same
        /// SiteId.
        /// </summary>
        private void SelectSite(SiteViewModel selectedSite)
        {
            IsLoading = true;
            selectedSite.Selected = !selectedSite.Selected;
            var mainSite = SiteList.FirstOrDefault(x => x.SiteId == selectedSite.SiteId);
            if (mainSite != null)
            {
                mainSite.Selected = selectedSite.Selected;
            }

            // Toggling "All" sets every other row to its new state. Unticking any single site
            // unticks "All". Ticking a single site never ticks "All", even when every site ends up
            // selected.
            if (selectedSite.AllOption)
            {
                foreach (var site in SiteList)
                {
                    if (!site.AllOption)
                    {
                        site.Selected = selectedSite.Selected;
                    }
                }
            }
            else if (!selectedSite.Selected)
            {
                var all = SiteList.FirstOrDefault(s => s.AllOption);
                all.Selected = false;
            }

            // Recounted from SiteList each time, without the "All" row; for example "All" plus 2
            // of 4 sites ticked gives 2.
            selectedCount = SiteList.Where(x => !x.AllOption).Count(x => x.Selected);
            RaisePropertyChanged(() => SelectedCount);

            UserInteraction.Vibrate();

            IsLoading = false;
        }

        private async Task SaveAsync()
        {
            UserInteraction.Vibrate();
            try
            {
                IsLoading = true;
                // Only real sites are saved. The "All" row is never stored, and a null SiteList
                // saves an empty selection.
                var selectedSites = SiteList?.Where(x => x.Selected && !x.AllOption).ToList() ?? new List<SiteViewModel>();
                var selectedIds = selectedSites.Select(x => x.SiteId).ToList();

                await _dashboardManager.SaveDashboardSiteSelections(selectedIds);
                // One selected site returns its name; any other count returns the count followed
                // by the localized title, for example "3 " plus the title text.
                var titleButtonText = selectedSites.Count == 1 ? selectedSites.First().Name : $"{selectedSites.Count} {LanguageResolver.SitesSelectionViewTitle}";
                await NavigationService.Close(this, titleButtonText).ConfigureAwait(false);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}

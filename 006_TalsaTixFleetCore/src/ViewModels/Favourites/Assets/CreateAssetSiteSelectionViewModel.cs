/*
 * Builds the list of sites in the selected organisation where the user holds the create-assets or
 * update-assets permission, so that one site can be picked. The tuple navigation parameter carries
 * a list of site ids and a flag: the first id marks the preselected site, and the flag chooses the
 * permission. Initialize loads the sites, keeps only the authorised ones, clears their Selected
 * flags, and sorts them with the preselected site first. SearchString filters that list into
 * FilteredList. Picking a site publishes a SiteSelectedMessage with its SiteId and closes this
 * view model.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Managers;
    using Mobile.Core.WebApi.Shared.Constants;
    using Mobile.Fleet.WebApi.Client;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;
    using Language;
    using TalsaTix.Fleet.Core.ViewModels.Common;
    using TalsaTix.Fleet.Utilities;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;

    /// <summary>
    /// Item1 holds site ids, of which only the first is used; Item2 is true when updating an asset
    /// and false when creating one.
    /// </summary>
    public class CreateAssetSiteSelectionViewModel : BaseViewModel<(System.Collections.Generic.List<long>, bool)>
    {
        private readonly IOrganisationManager _orgManager;
        private MvxObservableCollection<SiteViewModel> _siteList;
        private SiteViewModel _selectedItem;
        private string _searchString;
        private MvxObservableCollection<SiteViewModel> _filteredList;

        public CreateAssetSiteSelectionViewModel(IOrganisationManager orgManager,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _orgManager = orgManager;
            NavbarTitle = LanguageResolver.SelectSite;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel>
            CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public MvxObservableCollection<SiteViewModel> SiteList
        {
            get => _siteList;
            set
            {
                _siteList = value;
                RaisePropertyChanged(() => SiteList);
            }
        }

        public SiteViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // A null value is ignored, so deselecting in the view neither clears the field nor
                // navigates.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // Selection is handed to a thread-pool task, and the setter does not await it.
                    Task.Run(async () => await this.SelectSite(_selectedItem));
                }
            }
        }

        public string FilterBoxLocalization => Language.LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                // The name match is case-insensitive, so "nor" matches "North Depot". An empty
                // search returns the full list instance.
                _filteredList = string.IsNullOrEmpty(value)
                    ? _siteList
                    : new MvxObservableCollection<SiteViewModel>(_siteList.Where(
                        o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<SiteViewModel> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;

            try
            {
                var selectedOrg = await _orgManager.LoadSelectedOrganisation();
                
                // With no selected organisation nothing is loaded and SiteList stays unset.
                if (selectedOrg != null)
                {
                    // Because of ConfigureAwait(false), the rest of this method may continue on a
                    // thread-pool thread rather than the calling context.
                    var allSites = await _orgManager.LoadSites(selectedOrg.Id, false).ConfigureAwait(false);
                    // Item2 true checks CanUpdateAssets, and false checks CanCreateAssets.
                    var permissionId = NavigationParameter.Item2 ? CorePermissions.CanUpdateAssets.Id : CorePermissions.CanCreateAssets.Id;
                    var authorisedSiteIds = await PermissionManager.GetAuthorizedSiteCollectionByPermissionTypeAsync(permissionId);
                    
                    // A dictionary gives constant-time membership checks when filtering.
                    // ToDictionary throws if the permission call returns the same site id twice.
                    var authorizedSiteIdsDictionary = authorisedSiteIds.ToDictionary(x=>x, x=>true);
                    
                    // The Select step resets Selected on the loaded site objects themselves.
                    // ToList runs this once so that only the site marked below stays selected.
                    var sites = allSites.Where(site => authorizedSiteIdsDictionary.ContainsKey(site.SiteId)).Select(site =>
                    {
                        site.Selected = false;
                        return site;
                    }).ToList();
    
                    // Set Site selected if NavigationParameter has site.                    
                    if (NavigationParameter.Item1 != null && NavigationParameter.Item1.Any())
                    {
                        // Only the first id counts. For example, [12, 7] preselects site 12, and
                        // only if site 12 passed the permission filter.
                        long siteId = NavigationParameter.Item1.First();
                        var selectedSite = sites.FirstOrDefault(x => x.SiteId == siteId);
                        if (selectedSite != null)
                        {
                            selectedSite.Selected = true;
                        }
                    }

                    // True sorts first under OrderByDescending, so the preselected site leads and
                    // the others follow by name.
                    SiteList = new MvxObservableCollection<SiteViewModel>(sites.OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                    _filteredList = _siteList;
                    RaisePropertyChanged(() => FilteredList);
    
                    IsLoading = false;
                }
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        private Task SelectSite(SiteViewModel selectedSite)
        {
            // The device vibrates first as feedback, then the chosen SiteId is broadcast before
            // the close is returned.
            UserInteraction.Vibrate();
            Messenger.Publish(new SiteSelectedMessage(this, selectedSite.SiteId));
            return NavigationService.Close(this);
        }
    }
}

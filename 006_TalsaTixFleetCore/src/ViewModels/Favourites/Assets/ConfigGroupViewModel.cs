/*
 * Loads the organisation's config groups, marks the one whose Id equals the string navigation
 * parameter as selected, and shows the list with that group first and the rest by name.
 * SearchString narrows the list stored by Initialize into FilteredList, which the view binds to.
 * Setting SelectedItem publishes a ConfigGroupSelectedMessage carrying the chosen entity and then
 * closes this view model.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Managers;
    using Mobile.Fleet.WebApi.Client;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;
    using Language;
    using TalsaTix.Fleet.Common;
    using TalsaTix.Fleet.Core.ViewModels.Common;
    using TalsaTix.Fleet.Utilities;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;

    public class ConfigGroupViewModel : BaseViewModel<string>
    {
        private readonly IOrganisationManager _orgManager;
        private MvxObservableCollection<ConfigGroupEntity> _configGroupList;
        private ConfigGroupEntity _selectedItem;
        private string _searchString;
        /// <summary>
        /// Backing field for FilteredList: the same instance as _configGroupList when the search
        /// text is empty, otherwise a new collection holding only the matches.
        /// </summary>
        private MvxObservableCollection<ConfigGroupEntity> _filteredList;

        public ConfigGroupViewModel(IOrganisationManager orgManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _orgManager = orgManager;
            NavbarTitle = LanguageResolver.ConfigGroup;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public MvxObservableCollection<ConfigGroupEntity> ConfigGroupList
        {
            get { return _configGroupList; }
            set
            {
                _configGroupList = value;
                RaisePropertyChanged(() => ConfigGroupList);
            }
        }

        public ConfigGroupEntity SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // Null assignments are ignored, so clearing the selection in the view keeps the
                // previous item and starts no navigation.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // The publish-and-close work is started on a thread-pool task, so the setter
                    // returns without waiting for it.
                    Task.Run(async () => await this.SelectItem(_selectedItem));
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
                // Matching is a case-insensitive substring test on Name; for example, the search
                // "ab" matches a group named "Cab".
                _filteredList = string.IsNullOrEmpty(value)
                    ? _configGroupList
                    : new MvxObservableCollection<ConfigGroupEntity>(_configGroupList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<ConfigGroupEntity> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;

            try
            {
                var oGs = await _orgManager.GetConfigGroups();

                // Set Config Group selected if NavigationParameter has Config Group.                
                if (!string.IsNullOrEmpty(NavigationParameter))
                {
                    var selectedConfig = oGs.FirstOrDefault(x => x.Id == NavigationParameter);
                    if (selectedConfig != null)
                    {
                        selectedConfig.Selected = true;
                    }
                }

                // OrderByDescending on a bool puts true first, so groups B (selected), C and A
                // become B, A, C.
                ConfigGroupList = new MvxObservableCollection<ConfigGroupEntity>(oGs
                    .OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                // The field is assigned directly, so the FilteredList change has to be raised by
                // hand on the next line.
                _filteredList = _configGroupList;
                RaisePropertyChanged(() => FilteredList);
                
                IsLoading = false;
            }
            catch (Exception e)
            {
                // On failure the lists keep their previous values and only the loading flag is
                // reset.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        private Task SelectItem(ConfigGroupEntity selected)
        {
            // The message is published before closing, so subscribers receive the chosen group
            // while this view model is still open.
            Messenger.Publish(new ConfigGroupSelectedMessage(this, selected));
            return NavigationService.Close(this);
        }
    }
}

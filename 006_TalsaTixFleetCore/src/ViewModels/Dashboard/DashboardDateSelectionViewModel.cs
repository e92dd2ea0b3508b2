/*
 * Lets the user pick one dashboard date option from a list and stores that choice. Initialize
 * loads the options from the dashboard manager, marks the one matching the stored date type and
 * moves it to the top. SearchString narrows that list into FilteredList by a case-insensitive name
 * match. Setting SelectedItem saves the choice in the background and closes the view, handing the
 * chosen entity back as the result. Initialize must have filled the list before SearchString is
 * set, since filtering reads it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;

namespace TalsaTix.Fleet.Core.ViewModels.Dashboard
{
    public class DashboardDateSelectionViewModel : BaseViewModel<int, DashboardDateSelectionEntity>
    {
        #region member variables

        private readonly IDashboardManager manager;
        private MvxObservableCollection<DashboardDateSelectionEntity> _dataList;
        private DashboardDateSelectionEntity selectedItem;
        private string searchString;
        private MvxObservableCollection<DashboardDateSelectionEntity> filteredList;

        #endregion member variables

        #region constructors

        public DashboardDateSelectionViewModel(
            IDashboardManager manager,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            this.manager = manager;
        }
        
        #endregion constructors
        
        #region overrides

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }
        
        #endregion overrides
        
        #region properties

        public MvxObservableCollection<DashboardDateSelectionEntity> DataList
        {
            get => _dataList; 
            set
            {
                _dataList = value;
                RaisePropertyChanged(() => DataList);
            }
        }

        public DashboardDateSelectionEntity SelectedItem
        {
            get => selectedItem;
            set
            {
                // Null values are ignored, so a view clearing its selection neither resets the
                // stored item nor starts a save.
                if (value != null)
                {
                    selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // Not awaited, so the setter returns at once while saving, vibrating and
                    // closing continue on the thread pool.
                    Task.Run(() => SelectItem(selectedItem));
                }
            }
        }
        
        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => searchString;
            set
            {
                searchString = value;
                // An empty or null filter reuses the full list instance. Otherwise a new
                // collection keeps entries whose Name contains the text regardless of case, e.g.
                // "ab" keeps "xABy".
                filteredList = string.IsNullOrEmpty(value) ? _dataList : new MvxObservableCollection<DashboardDateSelectionEntity>(_dataList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }
        public MvxObservableCollection<DashboardDateSelectionEntity> FilteredList => filteredList;

        #endregion properties

        public override async Task Initialize()
        {
            IsLoading = true;
            
            try
            {
                NavbarTitle = LanguageResolver.DateSelection;
                
                var list = manager.GetDashboardDateSelections();
                var selectedDateType = await manager.GetDashboardDateSelection();
                // First throws when no option has the stored date type. The catch then reports the
                // error and clears the loading flag.
                list.First(x => x.DateType == selectedDateType).Selected = true;
                
                // True sorts before false, so the marked option comes first. OrderByDescending is
                // stable, so the others keep their order.
                DataList = new MvxObservableCollection<DashboardDateSelectionEntity>(list.OrderByDescending(x => x.Selected));
                // The backing field is set directly, so the change notification is raised by hand.
                filteredList = _dataList;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex, true);
                IsLoading = false;
            }
        }

        private async Task SelectItem(DashboardDateSelectionEntity selected)
        {
            IsLoading = true;
            
            // The choice is saved before closing, so the caller gets the result only after the new
            // date type is stored.
            await manager.SaveDashboardDateSelection(selected.DateType);
            
            UserInteraction.Vibrate();

            IsLoading = false;
            await NavigationService.Close(this, selected);
        }
    }
}

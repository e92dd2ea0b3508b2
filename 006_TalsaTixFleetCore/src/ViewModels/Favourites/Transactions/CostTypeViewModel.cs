/*
 * Shows the cost types loaded from the asset manager, narrows them with a case-insensitive
 * substring search, and closes with the entry the user taps as its result. Initialize fetches the
 * list, flags the entry whose Id equals the navigation parameter, and sorts that entry to the top.
 * FilteredList starts as the whole list and is rebuilt on each SearchString change. Setting
 * SelectedItem flags the item and closes the screen from a background task.
 */
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions
{
    public class CostTypeViewModel : BaseViewModel<string, BasicEntity>
    {

        #region Services Backing Field

        private readonly IAssetManager _manager;
        private string _searchString;

        #endregion

        #region Variable Backing Field

        private MvxObservableCollection<BasicEntity> _dataList;
        private BasicEntity _selectedItem;
        private MvxObservableCollection<BasicEntity> _filteredList;

        #endregion

        #region Constructor

        public CostTypeViewModel(IAssetManager manager, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)

        {
            _manager = manager;
            NavbarTitle = LanguageResolver.SelectTransactionType;
        }

        #endregion

		#region Properties

		public MvxObservableCollection<BasicEntity> DataList
        {
            get => _dataList;
            set
            {
                _dataList = value;
                RaisePropertyChanged(() => DataList);
            }
        }

		#endregion

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        #region Properties

        public BasicEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
				// A null value is ignored, so clearing the selection neither replaces the stored
				// item nor closes the screen.
				if (value == null) return;
				_selectedItem = value;
				_selectedItem.Selected = true;
                RaisePropertyChanged(() => SelectedItem);
                // The close runs on a thread-pool task that is not awaited, so the setter returns
                // before navigation finishes.
                Task.Run(() => SelectItem(_selectedItem));
            }
        }

        #endregion

		#region Localisation Properties

		public string FilterBoxLocalization => LanguageResolver.FilterBox;

		#endregion
		
        #region UI Properties

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;

                // An empty or null search reuses the full list instance. Otherwise a new
                // collection holds the names containing the text, both sides lower-cased, so "fu"
                // matches "Fuel".
                _filteredList = string.IsNullOrEmpty(value)
                    ? _dataList
                    : new MvxObservableCollection<BasicEntity>(
                        _dataList.Where(o => o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<BasicEntity> FilteredList =>
            _filteredList;

		#endregion
		
		#region Life Cycle logic

		public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
				var list = await _manager.GetCostTypeList();
				if (list != null && !string.IsNullOrEmpty(NavigationParameter))
				{
					var selected = list.FirstOrDefault(x => x.Id == NavigationParameter);
					if (selected != null)
					{
						selected.Selected = true;
					}
				}

				// Ordering by the bool descending puts flagged entries first. With "Tolls"
				// preselected among "Parking" and "Fuel", the order is Tolls, Fuel, Parking.
				DataList = new MvxObservableCollection<BasicEntity>(list.OrderByDescending(x => x.Selected).ThenBy(x => x.Name));
                // The backing field is assigned directly, so the FilteredList notification has to
                // be raised by hand.
                _filteredList = _dataList;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
			catch (System.Exception ex)
			{
				ex.HandleError();
                IsLoading = false;
            }
        }
		#endregion
		
		#region Commands Logic

        /// <summary>
        /// Closes with the entity, which becomes the result of the caller's Navigate call in
        /// CostsViewModel.ChangeCostTypeAsync.
        /// </summary>
        private Task SelectItem(BasicEntity selected)
        {
            UserInteraction.Vibrate();
            return NavigationService.Close(this, selected);
        }

        #endregion
	}
}

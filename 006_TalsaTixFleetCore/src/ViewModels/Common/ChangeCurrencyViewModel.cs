/*
 * Presents a currency picker. Initialize loads the list from the asset manager, flags the entry
 * whose Id equals the navigation parameter as Selected, and sorts it to the top. SearchString
 * rebuilds FilteredList from DataList. Setting SelectedItem closes the view model with that
 * currency as its result. FilteredList has no setter, so each write to its backing field is
 * followed by an explicit change notification.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Common
{
    public class ChangeCurrencyViewModel : BaseViewModel<string,ModelCurrencyTypeItemEntity>
    {
        private readonly IAssetManager _manager;
        private MvxObservableCollection<ModelCurrencyTypeItemEntity> _dataList;
        private ModelCurrencyTypeItemEntity _selectedItem;
        private string _searchString;
        private MvxObservableCollection<ModelCurrencyTypeItemEntity> _filteredList;

        public ChangeCurrencyViewModel(IAssetManager manager, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _manager = manager;
            
            NavbarTitle = LanguageResolver.SelectCurrency;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateBackButtonOnlyList();
        }

        public MvxObservableCollection<ModelCurrencyTypeItemEntity> DataList
        {
            get => _dataList;
            set
            {
                _dataList = value;
                RaisePropertyChanged(() => DataList);
            }
        }

        public ModelCurrencyTypeItemEntity SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null is ignored, so a view clearing its selection neither overwrites the stored
                // item nor closes the screen.
                if (value != null)
                {
                    _selectedItem = value;
                    RaisePropertyChanged(() => SelectedItem);
                    // Task.Run starts the close on a thread-pool thread, and the setter returns
                    // without awaiting it.
                    Task.Run(() => SelectItem(_selectedItem));    
                }
                
            }
        }

       

        public string FilterBoxLocalization => LanguageResolver.FilterBox;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                // An empty or null search points FilteredList back at the same DataList instance.
                // Otherwise a new collection keeps the items whose Name or CurrencyCode contains
                // the text, ignoring case; for example, "eu" keeps a Name of "Euro" and a code of
                // "EUR". Filtering assumes Initialize has already filled DataList.
                _filteredList = string.IsNullOrEmpty(value)
                    ? _dataList
                    : new MvxObservableCollection<ModelCurrencyTypeItemEntity>(_dataList.Where(o =>
                        o.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())
                        ||
                        o.CurrencyCode.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
               
            }
        }

        public MvxObservableCollection<ModelCurrencyTypeItemEntity> FilteredList => _filteredList;

        public override async Task Initialize()
        {
            IsLoading = true;
            try
            {
                var currencyItems =
                    await _manager.GetCurrencyList().ConfigureAwait(false);

                if (currencyItems != null && !string.IsNullOrEmpty(NavigationParameter))
                {
                    var selectItem = currencyItems.FirstOrDefault(x =>x.Id == NavigationParameter);

                    if (selectItem != null)
                    {
                        selectItem.Selected = true;    
                    }

                }

                // Ordering by Selected descending puts the preselected currency first, with the
                // rest alphabetical by Name. A null list from the manager makes OrderByDescending
                // throw, which the catch below handles.
                DataList = new MvxObservableCollection<ModelCurrencyTypeItemEntity>(currencyItems.OrderByDescending(x =>x.Selected).ThenBy(x => x.Name));
                // FilteredList starts as the full list, which matches the empty-search case.
                _filteredList = _dataList;
                RaisePropertyChanged(() => FilteredList);
                IsLoading = false;
            }
            catch (Exception e)
            {
                // IsLoading is also cleared here, so a failed load does not leave the spinner
                // showing.
                ErrorHandler.HandleError(e, true);
                IsLoading = false;
            }
        }

        Task SelectItem(ModelCurrencyTypeItemEntity selected)
        {
            UserInteraction.Vibrate();
            
            // The chosen entity becomes this view model's result for the screen that navigated
            // here.
            return NavigationService.Close(this, selected);
        }
    }
}

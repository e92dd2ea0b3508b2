/*
 * Drives a screen that lists notification rules. Rules are fetched from the notification manager
 * into NotificationRuleList and mirrored into FilteredList, which SearchString can narrow. Adding
 * or editing a rule navigates to NotificationRuleViewModel and reloads the list only when that
 * navigation returns true. A delete mode is stored in SharedContext.IsDeleteMode and switched by
 * SwitchToDeleteMode. It changes what the delete button, a row tap, the close action and the title
 * do. The add button's look follows SubscriptionDisabled.
 */
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModelExtensions;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Plugin.Color;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Fleet.Common.Enums;
using System.Windows.Input;
using TalsaTix.Fleet.Language;
using Newtonsoft.Json;


namespace TalsaTix.Fleet.Core.ViewModels.NotificationRules
{
    /// <summary>
    /// Implements ISelections so a selection view can bind the filtered rules, the selected-count
    /// title and the delete and cancel texts.
    /// </summary>
    public class NotificationRulesViewModel : BaseViewModel, ISelections
    {
        private readonly INotificationManager _notificationManager;
        private readonly IOrganisationManager _orgManager;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IUserInteraction _userInteraction;
        private readonly ISubscriptionManager _subscriptionManager;
        private AppBarButtonViewModel _backButton;
        private AppBarButtonViewModel _addButton;
        private AppBarButtonViewModel _deleteButton;
        /// <summary>
        /// Holds the full fetched set; _filteredList is either this same instance or a new
        /// collection built by SearchString.
        /// </summary>
        private MvxObservableCollection<NotificationRuleViewModel> _notificationRuleList;
        private MvxObservableCollection<NotificationRuleViewModel> _filteredList;
        private MvxAsyncCommand _addRuleCommand;
        private MvxAsyncCommand<NotificationRuleViewModel> _editRuleCommand;
        private MvxAsyncCommand _deleteRulesCommand;
        private string _searchString;
        private NotificationRuleViewModel _selectedItem;
        public NotificationRulesViewModel(
            INotificationManager notificationManager,
            IOrganisationManager orgManager,
            IAssetManager assetManager,
            IDriverManager driverManager,
            IUserInteraction userInteraction,
            ISubscriptionManager subscriptionManager,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService
            ) : base(logProvider, navigationService)
        {
            _notificationManager = notificationManager;
            _orgManager = orgManager;
            _assetManager = assetManager;
            _driverManager = driverManager;
            _userInteraction = userInteraction;
            _subscriptionManager = subscriptionManager;
        }

        /// <summary>
        /// Keeps the add, delete and back buttons in fields because SwitchToDeleteMode and
        /// FetchNotificationRules change them later; SwitchToDeleteMode dereferences them, so it
        /// needs this method to have run first.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            _addButton = AppBarButtonViewModel.Create(1, SubscriptionDisabled ? AppBarButtonType.RuleDisabled : AppBarButtonType.Rule, AppBarButtonPosition.Right, LanguageResolver.Add, AddRuleCommand);
            // The last argument is false while no rules are loaded; FetchNotificationRules resets
            // the delete button's IsVisible once results arrive.
            _deleteButton = AppBarButtonViewModel.Create(2, AppBarButtonType.DeleteText, AppBarButtonPosition.Right, LanguageResolver.Delete, DeleteRulesCommand, null, 0, true, true, _notificationRuleList != null && _notificationRuleList.Count != 0);
            _backButton = AppBarButtonViewModelExtensions.CreateBackButton(this);
            return new MvxObservableCollection<AppBarButtonViewModel>
            {
                _addButton,
                _deleteButton,
                _backButton
            };
        }

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public ICommand AddRuleCommand => _addRuleCommand ?? (_addRuleCommand = new MvxAsyncCommand(AddRuleAsync));
        public IMvxCommand<NotificationRuleViewModel> EditRuleCommand => _editRuleCommand ?? (_editRuleCommand = new MvxAsyncCommand<NotificationRuleViewModel>(DoEditRuleAsync));
        public ICommand DeleteRulesCommand => _deleteRulesCommand ?? (_deleteRulesCommand = new MvxAsyncCommand(ConfirmDeleteRulesAsync));

        /// <summary>
        /// The flag picks which busy indicator is raised, pull-to-refresh or full loading; the
        /// finally block clears it even if the fetch throws.
        /// </summary>
        public async Task FetchNotificationRules(bool isrefreshing = false)
        {
            if (isrefreshing) IsRefreshing = true; else IsLoading = true;
            try
            {
                // Going through the property setter resets the filter to the full new list, so an
                // active search stops applying after every fetch.
                NotificationRuleList = await _notificationManager.FetchNotificationRules();
                // The button may not exist yet when this runs from Initialize, before the app bar
                // is built.
                if (_deleteButton != null)
                {
                    if (_notificationRuleList == null || _notificationRuleList.Count == 0) { _deleteButton.IsVisible = false; }
                    else { _deleteButton.IsVisible = true; }
                }
                _filteredList = NotificationRuleList;
                RaisePropertyChanged(() => FilteredList);
                // The title is raised because in delete mode it counts selected items in
                // FilteredList, which has just been replaced.
                RaisePropertyChanged(() => NavbarTitle);
            }
            finally
            {
                if (isrefreshing) IsRefreshing = false; else IsLoading = false;
            }
        }

        /// <summary>
        /// Both fetches run at once; the returned task finishes when both have finished and faults
        /// if either faults.
        /// </summary>
        public Task FetchAssetsAndDrivers()
        {
            return Task.WhenAll(_assetManager.FetchNotificationAssets(false), _driverManager.FetchNotificationDrivers(false));
        }

        protected override Task RefreshDataAsync()
        {
            return FetchNotificationRules(true);
        }

        #region ISelections

        public string TrackAssetsSubTitle => SharedContext.IsLight ? LanguageResolver.VehicleSubscriptionRequirement : LanguageResolver.VehicleSubscriptionMap;

        /// <summary>
        /// In light mode the empty-state decision runs on the thread pool without being awaited;
        /// otherwise the empty-state view is hidden.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (SharedContext.IsLight)
                Task.Run(DetermineIfNoNotificationViewOrNoAssetViewShouldShowAsync);
            else
                ShouldShowNoNotificationsNoEventNotificationsView = false;

        }

        /// <summary>
        /// IsLoading is raised at once and the three loads start without being awaited, so
        /// Initialize returns before any data arrives; FetchNotificationRules clears IsLoading in
        /// its finally block.
        /// </summary>
        public override Task Initialize()
        {
            IsLoading = true;
            _ = Task.Run(CheckSubscriptionsAsync);
            _ = Task.Run(FetchAssetsAndDrivers);
            _ = Task.Run(() => FetchNotificationRules());

            return base.Initialize();
        }

        /// <summary>
        /// Does nothing while the subscription is disabled, and shows a 4000 ms toast when no
        /// organisation is selected. Otherwise it opens the editor with a new empty entity and
        /// refetches only if the editor returns true.
        /// </summary>
        private async Task AddRuleAsync()
        {
            if (SubscriptionDisabled) return;

            UserInteraction.Vibrate();
            var org = await _orgManager.LoadSelectedOrganisation();
            if (org == null) { _userInteraction.ToastAlert(LanguageResolver.NotificationSelectOrg, 4000); return; }
            var result = await NavigationService.Navigate<NotificationRuleViewModel, NotificationRuleEntity, bool>(new NotificationRuleEntity());
            if (result) await FetchNotificationRules();
        }

        /// <summary>
        /// In delete mode a tap toggles the row's selection and refreshes the counted title instead
        /// of opening the editor.
        /// </summary>
        private async Task DoEditRuleAsync(NotificationRuleViewModel vm)
        {
            if (SubscriptionDisabled) return;

            if (SharedContext.IsDeleteMode)
            {
                UserInteraction.Vibrate();
                vm.Selected = !vm.Selected;
                RaisePropertyChanged(() => NavbarTitle);
                return;
            }

            // A null result from the mapping stops here without navigating.
            var notification = Utility.Try(() => vm.ToEntity(), message: "NotificationRuleViewModel failed to map view model to NotificationRule!");
            if (notification == null) return;

            var temp = await NavigationService.Navigate<NotificationRuleViewModel, NotificationRuleEntity, bool>(notification);
            if (temp) await FetchNotificationRules();
        }

        /// <summary>
        /// The first press only enters delete mode. A later press with nothing selected does
        /// nothing; with a selection it asks for confirmation before deleting.
        /// </summary>
        private async Task ConfirmDeleteRulesAsync()
        {
            UserInteraction.Vibrate();
            if (!SharedContext.IsDeleteMode) { SwitchToDeleteMode(true); return; }
            if (!NotificationRuleList.Any(r => r.Selected)) { return; }
            var confirmDelete = await UserInteraction.ConfirmAsync(LanguageResolver.NotificationsDeleteConfirm, LanguageResolver.DeleteNotification, LanguageResolver.Yes, LanguageResolver.No);
            if (confirmDelete) await DeleteRulesAsync();
        }

        private async Task DeleteRulesAsync()
        {
            if (NotificationRuleList.Any(r => r.Selected))
            {
                this.IsLoading = true;
                // Sends only the ids of selected rules, for example two selected out of five gives
                // a list of two NotificationIds.
                var toDelete = NotificationRuleList.Where(r => r.Selected).ToList().Select(r => r.NotificationId).ToList();
                var result = await _notificationManager.DeleteNotificationRules(toDelete);
                // If the manager reports failure, delete mode and the current selections stay as
                // they were.
                if (result)
                {
                    SwitchToDeleteMode(false);
                    // ConfigureAwait(false) lets the remaining steps, including the IsLoading
                    // reset, run off the original context.
                    await FetchNotificationRules().ConfigureAwait(false);
                    if(SharedContext.IsLight)
                        await DetermineIfNoNotificationViewOrNoAssetViewShouldShowAsync();
                    else
                        ShouldShowNoNotificationsNoEventNotificationsView = false;
                }
                this.IsLoading = false;
            }
        }
        /// <summary>
        /// While deleting, the close action leaves delete mode and clears every selection rather
        /// than leaving the screen.
        /// </summary>
        protected override async Task NavigateForCloseAsync()
        {
            if (SharedContext.IsDeleteMode)
            {
                UserInteraction.Vibrate();
                SwitchToDeleteMode(false);
                foreach (var item in NotificationRuleList.Where(r => r.Selected))
                {
                    item.Selected = false;
                }
            }
            else
                await base.NavigateForCloseAsync().ConfigureAwait(false);
        }

        public override bool SubscriptionDisabled
        {
            get { return base.SubscriptionDisabled; }
            set
            {
                base.SubscriptionDisabled = value;
                // The add button is matched by either type because it may currently show as
                // enabled or disabled; if no such button exists, only the base value changes.
                var add = AppBarButtons.FirstOrDefault(x => x.Type == AppBarButtonType.Rule || x.Type == AppBarButtonType.RuleDisabled);
                if (add != null)
                {
                    if (value)
                        add.Type = AppBarButtonType.RuleDisabled;
                    else
                        add.Type = AppBarButtonType.Rule;
                }
            }
        }
        public string FilterBoxPlaceHolder => SharedContext.IsLight ? LanguageResolver.NotificationFilterLight : LanguageResolver.NotificationFilter;
        /// <summary>
        /// Null or empty text restores the full list. One or two characters leave the previous
        /// filter in place. Three or more characters keep rules whose name, event names, asset
        /// names or driver names contain the text, ignoring case; for example "tru" matches a rule
        /// with an asset named "Truck 7".
        /// </summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                if (string.IsNullOrEmpty(value))
                {
                    _filteredList = _notificationRuleList;
                }
                else if (_notificationRuleList != null && _notificationRuleList.Count > 0 && value.Length >= 3)
                {
                    var filtered = _notificationRuleList.Where(o => o.NotificationName.ToLowerInvariant().Contains(value.ToLowerInvariant()) ||
                     o.EventList.Any(x => x.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                     o.SelectedAssets.Any(x => x.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())) ||
                     o.SelectedDrivers.Any(x => x.Name.ToLowerInvariant().Contains(value.ToLowerInvariant())));
                    _filteredList = new MvxObservableCollection<NotificationRuleViewModel>(filtered);
                }
                RaisePropertyChanged(() => SearchString);
                RaisePropertyChanged(() => FilteredList);
            }
        }

        /// <summary>
        /// Any new list replaces the filter outright, regardless of the current SearchString.
        /// </summary>
        public MvxObservableCollection<NotificationRuleViewModel> NotificationRuleList
        {
            get => _notificationRuleList;
            set
            {
                _notificationRuleList = value;
                _filteredList = _notificationRuleList;
                RaisePropertyChanged(() => FilteredList);
            }
        }

        public MvxObservableCollection<NotificationRuleViewModel> FilteredList => _filteredList;

        public NotificationRuleViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                // Null assignments are ignored, so a binding cannot clear the selected item.
                if (value == null) return;
                _selectedItem = value;
                RaisePropertyChanged(() => SelectedItem);
            }
        }

        public override string NavbarTitle
        {
            get
            {
                // Counts only selected items in the filtered view: two selected rows format
                // SelectDeleteRuleText with "2".
                if (SharedContext.IsDeleteMode) { var selected = FilteredList.Count(s => s.Selected); return string.Format(LanguageResolver.SelectDeleteRuleText, selected.ToString()); }
                if (SharedContext.IsLight) { return LanguageResolver.Notifications; }
                return LanguageResolver.NotificationRules;
            }
            // The getter never reads the base value, so a value set here is not shown by this view
            // model's title.
            set => base.NavbarTitle = value;
        }

        public string DeleteText => LanguageResolver.Delete;

        public string CancelText => LanguageResolver.Cancel;

        public ICommand SelectedCommand => null;

        /// <summary>
        /// Returns the whole title text, which holds the selected count only in delete mode.
        /// </summary>
        public string SelectedCount { get => NavbarTitle; }
        /// <summary>
        /// Builds a new collection on every call, so adding to or removing from it does not change
        /// _filteredList.
        /// </summary>
        MvxObservableCollection<ISelection> ISelections.FilteredList => new MvxObservableCollection<ISelection>(_filteredList);

        #endregion ISelections

        /// <summary>
        /// Keeps the shared delete flag, the hidden add button, the Close or BackArrow back button
        /// and the counted title in step; both buttons must already exist.
        /// </summary>
        private void SwitchToDeleteMode(bool isDeleting)
        {
            SharedContext.IsDeleteMode = isDeleting;
            _addButton.IsVisible = !isDeleting;
            _backButton.Type = isDeleting ? AppBarButtonType.Close : AppBarButtonType.BackArrow;
            RaisePropertyChanged("NavbarTitle");
        }
    }
}

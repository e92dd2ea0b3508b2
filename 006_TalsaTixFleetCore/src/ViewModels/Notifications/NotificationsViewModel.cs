/*
 * Runs the notifications screen. It loads alerts a page at a time from INotificationManager, cache
 * first and then the server, and keeps every loaded alert in _notifications. UpdateList rebuilds
 * the shown, header-grouped NotificationList whenever the alerts, the read filter or the search
 * change, and also keeps the unread badge count and the delete button's visibility current. A tap
 * either marks an alert read and opens it on the map, or, in the delete mode held in
 * SharedContext.IsDeleteMode, toggles its selection. Selected alerts can then be marked or
 * deleted, and each of these actions leaves delete mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Notifications
{
    /// <summary>
    /// Notifications tab: the user's alerts newest first under day headers, filtered by read state
    /// and search text. A tap marks the alert read and opens it on the map; in delete mode a tap
    /// selects it for marking or deleting.
    /// </summary>
    public class NotificationsViewModel : BaseViewModel
    {
        private readonly INotificationManager _notificationManager;
        /// <summary>
        /// Every alert loaded so far, unfiltered. Selection, read state, the badge count and
        /// deletions all work on this list, while NotificationList holds only what the filters let
        /// through.
        /// </summary>
        private List<NotificationViewModel> _notifications = new List<NotificationViewModel>();
        private MvxObservableCollection<INotificationDataModel> _notificationList;
        private NotificationRead _readFilter;
        private string _searchString;
        private AppBarButtonViewModel _deleteButton;
        private AppBarButtonViewModel _closeButton;
        private MvxAsyncCommand<NotificationViewModel> _selectNotificationCommand;
        private MvxAsyncCommand _deleteCommand;
        private MvxAsyncCommand _markCommand;
        private MvxCommand _selectAllCommand;
        private MvxAsyncCommand _loadMoreCommand;

        public NotificationsViewModel(INotificationManager notificationManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _notificationManager = notificationManager;
        }

        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            // The delete button shows only when alerts are loaded, and UpdateList keeps that
            // current; the close button shows only in delete mode, and SwitchToDeleteMode toggles
            // it.
            _deleteButton = AppBarButtonViewModel.Create(1, AppBarButtonType.DeleteText, AppBarButtonPosition.Right, LanguageResolver.Delete, DeleteCommand, null, 0, true, true, _notifications.Count != 0);
            _closeButton = AppBarButtonViewModel.Create(1, AppBarButtonType.Close, AppBarButtonPosition.Left, LanguageResolver.Cancel, CloseCommand, null, 0, true, true, SharedContext.IsDeleteMode);
            return new MvxObservableCollection<AppBarButtonViewModel> { _deleteButton, _closeButton };
        }

        public override Task Initialize()
        {
            // Loading starts on a pool thread and is not awaited, so initialisation finishes
            // before the alerts arrive; forceRefresh false lets the cached alerts show first.
            _ = Task.Run(() => LoadNotificationsAsync(false));
            return base.Initialize();
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            // A push that arrived meanwhile makes the list refetch; a tapped push opens its alert.
            if (SharedContext.MustFetchNotifications)
                Task.Run(() => LoadNotificationsAsync(true));
            if (_notificationManager.NavigateToNotifications && _notificationManager.Notification != null)
                Task.Run(() => ShowOnMapAsync(_notificationManager.Notification));
        }

        /// <summary>
        /// Pull to refresh starts again from the newest page and shows the refresh indicator
        /// instead of the loading one.
        /// </summary>
        protected override Task RefreshDataAsync() => LoadNotificationsAsync(true, true);

        /// <summary>
        /// Appends the next page and uses the refresh indicator.
        /// </summary>
        public ICommand LoadMoreCommand => _loadMoreCommand ?? (_loadMoreCommand = new MvxAsyncCommand(() => LoadNotificationsAsync(false, true)));

        /// <summary>
        /// forceRefresh starts again from the newest page; otherwise the next page is appended to
        /// the cached list.
        /// </summary>
        public async Task LoadNotificationsAsync(bool forceRefresh, bool isRefreshing = false)
        {
            if (isRefreshing) IsRefreshing = true; else IsLoading = true;
            try
            {
                // Cleared before fetching, so a ViewAppeared during this load does not start a
                // second one.
                SharedContext.MustFetchNotifications = false;
                // A new screen starts from what was fetched before; the next page comes after it.
                if (!forceRefresh && _notifications.Count == 0)
                    _notifications = (await _notificationManager.GetNotificationsFromCache() ?? new List<ModelNotification>()).Select(ToViewModel).ToList();
                // A null page counts as empty: a forced refresh then leaves no alerts, and a
                // load-more leaves the list as it was.
                var models = await _notificationManager.FetchMoreNotifications(forceRefresh) ?? new List<ModelNotification>();
                var page = models.Select(ToViewModel);
                // E.g. 20 cached alerts plus a page of 20 give 40; with forceRefresh only the 20
                // new ones remain.
                _notifications = (forceRefresh ? page : _notifications.Concat(page)).ToList();
                SharedContext.UnListedNotificationCount = 0;
                UpdateList();
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(LanguageResolver.NotificationsLoadingError, ex, GetType().Name, nameof(LoadNotificationsAsync), true);
            }
            finally
            {
                // Runs even when loading fails, so the indicator chosen above is always cleared.
                if (isRefreshing) IsRefreshing = false; else IsLoading = false;
            }
        }

        private static NotificationViewModel ToViewModel(ModelNotification model)
        {
            // IsDriverNotification is set here from the rule type and is true only for Drivers
            // rules.
            var notification = model.Map<NotificationViewModel>();
            notification.IsDriverNotification = model.RuleType == CoreEnums.NotificationRuleType.Drivers;
            return notification;
        }

        public MvxObservableCollection<INotificationDataModel> NotificationList
        {
            get => _notificationList;
            private set => SetProperty(ref _notificationList, value);
        }

        public NotificationRead ReadFilter
        {
            get => _readFilter;
            set
            {
                _readFilter = value;
                RaisePropertyChanged(() => ReadFilter);
                UpdateList();
            }
        }

        public string ReadFilterText => LanguageResolver.NotificationReadFilter;

        public string UnreadFilterText => LanguageResolver.NotificationUnreadFilter;

        public string FilterBoxPlaceHolder => SharedContext.IsLight ? LanguageResolver.NotificationFilterLight : LanguageResolver.NotificationFilter;

        public string SearchString
        {
            get => _searchString;
            set
            {
                _searchString = value;
                RaisePropertyChanged(() => SearchString);
                UpdateList();
            }
        }

        /// <summary>
        /// Rebuilds the shown list (with day headers) from the read filter and search text, and
        /// the unread badge count from all loaded alerts.
        /// </summary>
        private void UpdateList()
        {
            // The search is lower-cased once. Each alert's event, primary and secondary names are
            // joined with spaces and lower-cased, so "speeding van" matches an alert with event
            // "Speeding" and primary name "Van 12". A null or empty search keeps every alert.
            var search = _searchString?.ToLowerInvariant();
            // All keeps every alert; Read keeps those with IsRead true, and Unread keeps those
            // with IsRead false.
            var shown = _notifications
                .Where(n => _readFilter == NotificationRead.All || n.IsRead == (_readFilter == NotificationRead.Read))
                .Where(n => string.IsNullOrEmpty(search) || $"{n.EventName} {n.PrimaryName} {n.SecondaryName}".ToLowerInvariant().Contains(search))
                .ToList();
            // The manager inserts the day headers, and the whole collection is replaced on each
            // call.
            NotificationList = new MvxObservableCollection<INotificationDataModel>(_notificationManager.GetNotificationListWithHeaders(shown));
            // The badge counts unread alerts among all loaded ones, whatever the filter or search.
            SharedContext.NotificationCount = _notifications.Count(n => !n.IsRead);
            if (_deleteButton != null) _deleteButton.IsVisible = _notifications.Count != 0;
            // These three values are computed from _notifications, so they are raised after each
            // rebuild.
            RaisePropertyChanged(() => NavbarTitle);
            RaisePropertyChanged(() => SelectedReadStatus);
            RaisePropertyChanged(() => MarkText);
        }

        public IMvxCommand<NotificationViewModel> SelectNotificationCommand => _selectNotificationCommand ?? (_selectNotificationCommand = new MvxAsyncCommand<NotificationViewModel>(SelectNotificationAsync));

        private async Task SelectNotificationAsync(NotificationViewModel notification)
        {
            if (notification == null) return;
            UserInteraction.Vibrate();
            // In delete mode a tap only toggles the selection and refreshes the title, read status
            // and mark text; nothing is marked read or opened.
            if (SharedContext.IsDeleteMode)
            {
                notification.Selected = !notification.Selected;
                RaisePropertyChanged(() => NavbarTitle);
                RaisePropertyChanged(() => SelectedReadStatus);
                RaisePropertyChanged(() => MarkText);
                return;
            }

            if (!notification.IsRead)
            {
                // The server is updated first, with false meaning mark read; only then is the
                // local flag set and the list rebuilt, so an exception from the call leaves the
                // alert unread here.
                await _notificationManager.UpdateNotifications(new List<string> { notification.NotificationId }, false);
                notification.IsRead = true;
                UpdateList();
            }
            await ShowOnMapAsync(notification);
        }

        private async Task ShowOnMapAsync(NotificationViewModel notification)
        {
            // The event is fetched before GetMapObject is asked for a map object; when that
            // returns null, a toast is shown and no map opens.
            await notification.FetchEvent();
            var mapObject = _notificationManager.GetMapObject(notification);
            if (mapObject == null)
            {
                UserInteraction.ToastAlert(LanguageResolver.NoLocationToast, 4000);
                return;
            }
            await NavigationService.NavigateForMap(Messenger, ApplicationConfiguration, mapObject, true);
        }

        public override string NavbarTitle
        {
            // In delete mode the title shows how many alerts are selected; with no SharedContext
            // it falls back to the plain title.
            get => SharedContext != null && SharedContext.IsDeleteMode
                ? string.Format(LanguageResolver.NotificationsSelectedCount, _notifications.Count(n => n.Selected))
                : LanguageResolver.Notifications;
            set => base.NavbarTitle = value;
        }

        public NotificationListReadStatus SelectedReadStatus
        {
            get
            {
                // E.g. three selected with one read give BothReadAndUnread, three read give
                // AllRead, and none selected gives None.
                var selected = _notifications.Where(n => n.Selected).ToList();
                if (selected.Count == 0) return NotificationListReadStatus.None;
                if (selected.All(n => n.IsRead)) return NotificationListReadStatus.AllRead;
                return selected.Any(n => n.IsRead) ? NotificationListReadStatus.BothReadAndUnread : NotificationListReadStatus.AllUnread;
            }
        }

        public string MarkText
        {
            get
            {
                // all is true only when every loaded alert is selected. When the selection is all
                // read, the text offers unread, otherwise read; e.g. every alert selected with
                // some unread gives NotificationMarkAllRead.
                var all = _notifications.Count != 0 && _notifications.All(n => n.Selected);
                if (SelectedReadStatus == NotificationListReadStatus.AllRead)
                    return all ? LanguageResolver.NotificationMarkAllUnread : LanguageResolver.NotificationMarkUnread;
                return all ? LanguageResolver.NotificationMarkAllRead : LanguageResolver.NotificationMarkRead;
            }
        }

        public string SelectAllText => LanguageResolver.SelectAll;

        public ICommand SelectAllCommand => _selectAllCommand ?? (_selectAllCommand = new MvxCommand(() =>
        {
            // If any alert is unselected, every alert gets selected; if all already are, all are
            // cleared.
            var select = !_notifications.All(n => n.Selected);
            foreach (var notification in _notifications) notification.Selected = select;
            UpdateList();
        }));

        /// <summary>
        /// Selected alerts that are all read are marked unread; otherwise the selection is marked
        /// read.
        /// </summary>
        public ICommand MarkCommand => _markCommand ?? (_markCommand = new MvxAsyncCommand(async () =>
        {
            var selected = _notifications.Where(n => n.Selected).ToList();
            if (selected.Count == 0) return;
            UserInteraction.Vibrate();
            // The action follows SelectedReadStatus, so a mixed selection is marked read. Local
            // flags change only after the server call, and leaving delete mode then clears the
            // selection.
            var markAsUnread = SelectedReadStatus == NotificationListReadStatus.AllRead;
            await _notificationManager.UpdateNotifications(selected.Select(n => n.NotificationId).ToList(), markAsUnread);
            foreach (var notification in selected) notification.IsRead = !markAsUnread;
            SwitchToDeleteMode(false);
        }));

        public ICommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new MvxAsyncCommand(DeleteAsync));

        private async Task DeleteAsync()
        {
            UserInteraction.Vibrate();
            // The first press enters delete mode; later presses confirm and delete the selection.
            if (!SharedContext.IsDeleteMode) { SwitchToDeleteMode(true); return; }
            // With nothing selected, or when the user declines the confirmation, delete mode stays
            // on and nothing is sent.
            var toDelete = _notifications.Where(n => n.Selected).Select(n => n.NotificationId).ToList();
            if (toDelete.Count == 0) return;
            if (!await UserInteraction.ConfirmAsync(LanguageResolver.NotificationsDeleteConfirm, LanguageResolver.DeleteNotifications, LanguageResolver.Yes, LanguageResolver.No)) return;

            IsLoading = true;
            // Only a true result removes the alerts locally and leaves delete mode; otherwise the
            // selection stays for another try.
            if (await _notificationManager.DeleteNotifications(toDelete))
            {
                _notifications.RemoveAll(n => toDelete.Contains(n.NotificationId));
                SwitchToDeleteMode(false);
            }
            IsLoading = false;
        }

        protected override Task NavigateForCloseAsync()
        {
            // Outside delete mode this closes the screen as usual; in delete mode it only leaves
            // delete mode.
            if (!SharedContext.IsDeleteMode) return base.NavigateForCloseAsync();
            UserInteraction.Vibrate();
            SwitchToDeleteMode(false);
            return Task.CompletedTask;
        }

        private void SwitchToDeleteMode(bool isDeleting)
        {
            SharedContext.IsDeleteMode = isDeleting;
            // Leaving delete mode clears every selection, so the next time delete mode is entered
            // nothing is selected.
            if (!isDeleting)
                foreach (var notification in _notifications) notification.Selected = false;
            if (_closeButton != null) _closeButton.IsVisible = isDeleting;
            // UpdateList refreshes the title, mark text and delete button for the new mode.
            UpdateList();
        }
    }
}

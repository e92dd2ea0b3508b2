/*
 * Holds the state of one notification header: its id, event time string, selection flag and read
 * flag. Each setter goes through SetProperty, so bound views are notified when a value is
 * assigned. The constructor only passes the logging and navigation services to the base view
 * model.
 */
using TalsaTix.Fleet.Core.ViewModels;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Notifications
{
    public class NotificationHeaderViewModel : BaseViewModel, INotificationDataModel
    {
        private string _notificationId;
        private string _eventTimeIsoDTStr;
        private bool _selected;
        private bool _isRead;

        public string NotificationId { get => _notificationId; set => SetProperty(ref _notificationId, value); }
        public string EventTimeIsoDTStr { get => _eventTimeIsoDTStr; set => SetProperty(ref _eventTimeIsoDTStr, value); }
        public bool Selected { get => _selected; set => SetProperty(ref _selected, value); }

        public NotificationHeaderViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
        }

        public bool IsRead { get => _isRead; set => SetProperty(ref _isRead, value); }
    }
}

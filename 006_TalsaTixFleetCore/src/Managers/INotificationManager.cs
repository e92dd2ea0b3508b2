/*
 * Contract for reading and paging notifications, managing notification rules, and marking or
 * deleting notifications by their string ids. Deleting notifications or rules reports a bool.
 * Implementers also hold state that callers set: a push subscription token, a navigation flag and
 * a current notification. Two members are synchronous: one builds display items and one builds a
 * map parameter.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using Common;
    using ViewModels.Maps;
    using ViewModels.Notifications;
    using ViewModels.NotificationRules;
    using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface INotificationManager
    {
        Task<List<ModelNotification>> GetNotificationsFromCache();
        Task<List<ModelNotification>> FetchMoreNotifications(bool forceRefresh = false);
        /// <summary>
        /// Synchronous, with no Task: it turns the given view models into INotificationDataModel
        /// items.
        /// </summary>
        List<INotificationDataModel> GetNotificationListWithHeaders(List<NotificationViewModel> notifications);
        Task<MvxObservableCollection<NotificationRuleViewModel>> FetchNotificationRules();
        Task<NotificationRuleViewModel> SaveNotificationRule(NotificationRuleViewModel ruleViewModel);
        Task<bool> DeleteNotificationRules(List<string> notificationIds);
        Task<MvxObservableCollection<TripEventViewModel>> FetchNotificationEvents(List<string> notificationIds);
        /// <summary>
        /// A single bool applies to every id in the list, so read and unread notifications need
        /// separate calls.
        /// </summary>
        Task UpdateNotifications(List<string> notificationIds, bool markAsUnread);
        Task<bool> DeleteNotifications(List<string> notificationIds);
        /// <summary>
        /// notification defaults to null, so a MapParameter can be requested without a
        /// notification.
        /// </summary>
        MapParameter GetMapObject(NotificationViewModel notification = null);
        void InvalidateCache();
        MvxSubscriptionToken PushEventToken { get; set; }
        bool NavigateToNotifications { get; set; }
        NotificationViewModel Notification { get; set; }
    }
}

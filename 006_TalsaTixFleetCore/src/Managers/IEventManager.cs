/*
 * Contract through which view models count, fetch, update and look up events as MvvmCross
 * observable collections or lists. Implementers also hold state that callers set and read: a
 * notification event collection, a fetching flag and a messenger subscription token. Separate
 * members clear notifications, clear the token, invalidate a cache and delete trips from the
 * cache.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;

    public interface IEventManager
    {
        Task<int> GetEventsCount();
        Task<int> GetSelectedEventsCount();
        Task<MvxObservableCollection<EventViewModel>> FetchEvents(bool selectAllEvents = false, bool ignoreCache = false);
        Task UpdateEvent(EventViewModel selectedEvent);
        Task UpdateEvents(List<EventViewModel> selectedEvents);
        Task UpdateEventList(bool fetchFromApi = false);
        MvxObservableCollection<EventViewModel> NotificationEvents { get; set; }
        Task<List<EventViewModel>> GetEventsByIds(List<long> eventIds);
        /// <summary>
        /// A messenger subscription made through MvvmCross stays active while its token is held,
        /// and disposing the token unsubscribes.
        /// </summary>
        MvxSubscriptionToken SelectionToken { get; set; }
        void ClearNotifications();
        void ClearToken();
        bool IsFetchingEvents { get; set; }
        void InvalidateCache();
        Task DeleteTripsFromCache();
        Task FetchNotificationEvents(bool ignoreCache = false);
    }
}

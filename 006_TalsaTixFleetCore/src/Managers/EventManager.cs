/*
 * Fetches, counts and saves event selections through the injected IDataController, mapping between
 * EventEntity and EventViewModel. Each data call runs inside BaseManager's CheckForErrorsAsync
 * with a LanguageResolver error text and a function name. FetchEvents returns events with selected
 * ones first and raises IsFetchingEvents while it reads. NotificationEvents caches events for
 * notifications, filled by FetchNotificationEvents and dropped by ClearNotifications, while
 * SelectionToken holds a messenger subscription that InvalidateCache and ClearToken dispose.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.Managers
{
    public class EventManager : BaseManager, IEventManager
    {
        private readonly IDataController _dataContext;

        public IMvxMessenger Messenger { get; set; }

        public EventManager(IDataController dataContext, IMvxMessenger messenger, IAuthenticationManager authManager)
            : base(authManager)
        {
            _dataContext = dataContext;
            Messenger = messenger;
        }

        /// <summary>
        /// Same effect as ClearToken: disposes the selection subscription and clears it, leaving
        /// NotificationEvents untouched.
        /// </summary>
        public void InvalidateCache()
        {
            if (SelectionToken == null)
                return;

            SelectionToken.Dispose();
            SelectionToken = null;
        }

        public void ClearToken()
        {
            if (SelectionToken != null)
            {
                SelectionToken.Dispose();
                SelectionToken = null;
            }
        }

        public async Task<int> GetEventsCount()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetAllEventsCount();
            }, LanguageResolver.GetEventsCountError, false, 0, true, fName: "GetEventsCount");
        }

        public async Task<int> GetSelectedEventsCount()
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetSelectedEventsCount();
            }, LanguageResolver.GetSelectedEventsCountError, false, 0, true, fName: "GetSelectedEventsCount");
        }

        public bool IsFetchingEvents { get; set; }
        /// <summary>
        /// IsFetchingEvents is set just before the data call and cleared once CheckForErrorsAsync
        /// returns.
        /// </summary>
        public async Task<MvxObservableCollection<EventViewModel>> FetchEvents(bool selectAllEvents = false, bool ignoreCache = false)
        {
            IsFetchingEvents = true;

            var events = await CheckForErrorsAsync(async () =>
                await _dataContext.GetEventsForOrg(selectAllEvents, ignoreCache), LanguageResolver.NoConnectivityCannotFetchEvents, fetchFromApi: true, fName: "FetchEvents");

            IsFetchingEvents = false;

            // OrderBy on !Selected puts selected events first because false sorts before true,
            // then orders by name: selected C, unselected B and selected A come out as A, C, B. A
            // null result gives an empty collection.
            if (events != null)
                return new MvxObservableCollection<EventViewModel>(events.OrderBy(d => !d.Selected).ThenBy(d => d.Name).Map<List<EventViewModel>>());
            else
                return new MvxObservableCollection<EventViewModel>();
        }

        public async Task UpdateEvent(EventViewModel eventViewModel)
        {
            await CheckForErrorsAsync(async () =>
            {
                if (eventViewModel != null)
                {
                    // A null mapping result skips the save.
                    var eventE = Utility.Try(() => eventViewModel.Map<EventEntity>(), message: "EventManager failed to map view model to event!");
                    if (eventE != null)
                        await _dataContext.SaveEventSelection(eventE);
                }
            }, LanguageResolver.UpdateEventError, fetchFromApi: true, fName: "UpdateEvent");
        }

        public async Task UpdateEvents(List<EventViewModel> eventViewModels)
        {
            await CheckForErrorsAsync(async () =>
            {
                if (eventViewModels != null && eventViewModels.Count > 0)
                {
                    var events = Utility.Try(() => eventViewModels.Map<List<EventEntity>>(), message: "EventManager failed to map view models to events!");
                    if (events != null)
                    {
                        // Entries named all in any letter case are removed before saving, so only
                        // the other events are stored.
                        events.RemoveAll(x => x.Name.ToLower() == "all");
                        await _dataContext.SaveEventSelections(events);
                    }
                }
            }, LanguageResolver.UpdateEventsError, fetchFromApi: true, fName: "UpdateEvents");
        }

        /// <summary>
        /// The argument goes only to the data layer; the wrapper is called with fetchFromApi true
        /// whatever the caller passes.
        /// </summary>
        public async Task UpdateEventList(bool fetchFromApi = false)
        {
            await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveEventSelectionsInList(fetchFromApi);
            }, 
            LanguageResolver.UpdateEventsError, fetchFromApi: true, fName: "UpdateEventList");
        }

        /// <summary>
        /// Fetches all organisation events on a thread-pool task and blocks on its Result, then
        /// keeps those whose Id appears in eventIds; a null fetch result is handed to the mapping
        /// unchanged.
        /// </summary>
        public async Task<List<EventViewModel>> GetEventsByIds(List<long> eventIds)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var orgEvents = Task.Run(async () =>
                {
                    var eventN = (await _dataContext.GetEventsForOrg());

                    if (eventN != null)
                        eventN = eventN.Where(x => eventIds.Contains(x.Id)).ToList();

                    return eventN;
                }).Result;

                return Utility.Try(() => orgEvents.Map<List<EventViewModel>>(), message: "EventManager failed to map event to view model!");
            }, LanguageResolver.GetEventsByIdsError, fetchFromApi: true, fName: "GetEventsByIds");
        }

        public MvxObservableCollection<EventViewModel> NotificationEvents { get; set; }
        public MvxSubscriptionToken SelectionToken { get; set; }

        public void ClearNotifications()
        {
            if (NotificationEvents == null)
                return;

            // Clearing before nulling empties the collection for any other holder of the same
            // instance.
            NotificationEvents.Clear();
            NotificationEvents = null;
        }

        public async Task DeleteTripsFromCache()
        {
            await CheckForErrorsAsync(async () => 
            {
                await _dataContext.DeleteTripsFromCache();
            }, LanguageResolver.DeleteTripsFromCacheError, fetchFromApi: true, fName: "DeleteTripsFromCache");
        }

        /// <summary>
        /// Refetches only when the cache is empty or ignoreCache is set, forwards ignoreCache to
        /// FetchEvents as well, and leaves selectAllEvents false.
        /// </summary>
        public async Task FetchNotificationEvents(bool ignoreCache = false)
        {
            if (NotificationEvents == null || ignoreCache)
                NotificationEvents = await FetchEvents(ignoreCache: ignoreCache);
        }
    }
}

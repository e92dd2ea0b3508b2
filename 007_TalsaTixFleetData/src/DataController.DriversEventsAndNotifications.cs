/*
 * Keeps driver and event selections and a notification list for the fleet app in the shared cache,
 * under the keys SelectedDrivers, SelectedEvents, EventList and NotificationsList. The selection
 * lists hold entries for every organisation together, and readers filter them by OrgId and, for
 * drivers, by the selected sites. Each write replaces a whole list: the key is invalidated and
 * then refilled through GetOrFetchObject with a delegate that returns the new list, or the list is
 * set with InsertObject. The initialise methods seed default selections, and the SaveXInList
 * methods copy stored selections onto the Selected flags of fetched lists. Notifications are
 * fetched incrementally and merged with the in-memory copy.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Notifications;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Data
{
    public partial class DataController : IDataController
    {
        #region Drivers

        /// <summary>
        /// Builds the list from the organisation's drivers whose Selected flag is set and who
        /// belong to at least one selected site of the selected organisation. It returns an empty
        /// list when no organisation is selected, the driver list is null, or no site is selected.
        /// </summary>
        public async Task<List<DriverEntity>> GetSelectedDriversForOrgAndSelectedSites()
        {
            List<DriverEntity> drivers = new List<DriverEntity>();


            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var allDriversForOrg = await GetDriversForOrg(false, -1, false);

                var selectedSites = await GetSiteSelectionsByOrgId(selectedOrg.Id);
               
                // get all selected drivers
                if (allDriversForOrg != null)
                {
                    var selectedDrivers = allDriversForOrg.Where(x => x.Selected);
                   
                        if (selectedSites != null && selectedSites.Count > 0)
                        {
                            // For each site, ToList runs before AddRange, so the Contains check
                            // sees only drivers added for earlier sites.
                            foreach (var site in selectedSites)
                            {
                                // A driver on several selected sites is added only once.
                                drivers.AddRange(selectedDrivers.Where(x => x.SiteIdCollection.Contains(site.Id) && !drivers.Contains(x)).ToList());
                            }
                        }
                }
            }

            // False sorts before true, so ordering by !Selected puts selected drivers first and
            // then sorts by name. Every entry here is already selected, so the result is plain
            // alphabetical order.
            return drivers.OrderBy(d => !d.Selected).ThenBy(d => d.Name).ToList();
        }


        public async Task<List<DriverEntity>> GetAllDriverSelections()
        {
            // The fetch delegate supplies null, so nothing is built here. The result is the list
            // stored under SelectedDrivers, with entries for every organisation, or null when none
            // is stored.
            var selections = await cacheManager.GetOrFetchObject<List<DriverEntity>>("SelectedDrivers", async () => {
                return null;
            }, CacheExpiry.Never);

            return selections;
        }


        public async Task<List<DriverEntity>> GetDriverSelectionsByOrgId(long orgId)
        {
            List<DriverEntity> selectionsByOrgId = null;
            var allSelections = await cacheManager.GetOrFetchObject<List<DriverEntity>>("SelectedDrivers", async () => {
                return null;
            }, CacheExpiry.Never);

            if (allSelections != null)
            {
                // Null comes back when nothing is stored; otherwise the stored entries whose OrgId
                // matches, which may be none.
                selectionsByOrgId = allSelections.Where(x => x.OrgId == orgId).ToList();
            }

            return selectionsByOrgId;
        }

        /// <summary>
        /// Returns null when nothing is stored and an empty list when nothing matches.
        /// selectedSites is enumerated whenever selections exist, so it must not be null then.
        /// </summary>
        public async Task<List<DriverEntity>> GetDriverSelectionsBySite(List<SiteEntity> selectedSites, long orgId)
        {
            List<DriverEntity> selectionsByOrgIdAndSite = null;
            var allSelections = await cacheManager.GetOrFetchObject<List<DriverEntity>>("SelectedDrivers", async () => {
                return null;
            }, CacheExpiry.Never);

            if (allSelections != null)
            {
                selectionsByOrgIdAndSite = new List<DriverEntity>();

                foreach (var site in selectedSites)
                {
                    // Like the method above, a driver on two selected sites is added only once.
                    selectionsByOrgIdAndSite.AddRange(allSelections.Where(x => x.SiteIdCollection.Contains(site.Id) && x.OrgId == orgId && !selectionsByOrgIdAndSite.Contains(x)).ToList());
                }
            }

            return selectionsByOrgIdAndSite;
        }


        /// <summary>
        /// Seeds the stored driver selections for the selected organisation and always rewrites the
        /// SelectedDrivers entry, even when nothing changed.
        /// </summary>
        public async Task InitializeDriverSelectionsAsync()
        {
            var selectedOrg = await GetSelectedOrganisationAsync();
            var all = await GetDriversForOrg(false);
            var allSelections = await GetAllDriverSelections();

            if (allSelections == null)
            {
                allSelections = new List<DriverEntity>();
            }

            if (all != null && all.Count > 0)
            {
                // HasSelections is only set to true in this file, never cleared.
                userSettings.HasSelections = true;
            }

            if (userSettings.SystemUserType == CoreEnums.SystemUserType.NormalUser)
            {
                // A normal user gets only their own driver added, once: a copy already held for
                // this organisation is kept as it is.
                var currentUser = all?.FirstOrDefault(x => x.Id == userSettings.UserProfile.Id);
                if (currentUser != null && !allSelections.Any(x => x.Id == currentUser.Id && x.OrgId == currentUser.OrgId))
                {
                    allSelections.Add(currentUser);
                }
            }
            else
            {
                // Other user types get all of the organisation's drivers selected, but only when
                // there are at most selectAllDriversLimit of them, the organisation has not been
                // flagged by SaveDriverSelection, and no selection for it is stored yet. If the
                // limit were 50, for example, a first run with 30 drivers would add all 30.
                if (all != null && selectedOrg != null && all.Count <= selectAllDriversLimit && await GetHasSelectedDriversForOrgAsync(selectedOrg.Id) is false && !allSelections.Any(x => x.OrgId == selectedOrg.Id))
                {
                    allSelections.RemoveAll(x => x.OrgId == selectedOrg.Id);
                    allSelections.AddRange(all);
                }
            }

            // Invalidating first makes the following GetOrFetchObject run its delegate, so the
            // updated list is what gets stored.
            await cacheManager.Invalidate("SelectedDrivers");
            await cacheManager.GetOrFetchObject("SelectedDrivers", async () => {
                return allSelections;
            }, CacheExpiry.Never);
        }

        /// <summary>
        /// Save selected driver choices in a list
        /// </summary>
        public async Task SaveDriverSelectionsInList(bool fetchFromApi = false)
        {
            var all = await GetDriversForOrg(fetchFromApi);

            if (all != null)
            {
                var allSelections = await GetAllDriverSelections();

                if (allSelections == null)
                {
                    allSelections = new List<DriverEntity>();
                }

                foreach (var driver in all)
                {
                    // A driver counts as selected when a stored entry has the same Id and OrgId;
                    // the flag is set on the entities returned by GetDriversForOrg.
                    driver.Selected = (allSelections.FirstOrDefault(x => x.Id == driver.Id && x.OrgId == driver.OrgId) != null);
                }
            }


            _ = Task.Run(async () => {
            }).ConfigureAwait(false);


        }

        /// <summary>
        /// Adds or removes one driver in the stored selections, matched by Id and OrgId. With
        /// driverOnly the stored list is not read, so it is replaced by a list holding only this
        /// driver. The same happens when nothing is stored, in both cases whatever the driver's
        /// Selected flag is.
        /// </summary>
        public async Task SaveDriverSelection(DriverEntity driver, bool driverOnly = false)
        {
            List<DriverEntity> allSelections = null;

            if (!driverOnly)
            {
                allSelections = await GetAllDriverSelections();
            }

            if (allSelections != null)
            {
                if (driver.Selected)
                {
                    var existingDrivers = allSelections.Where(x => x.Id == driver.Id && x.OrgId == driver.OrgId).ToList();

                    // Every existing copy is removed before the new instance is added, so one
                    // entry per Id and OrgId remains and it is the caller's object. For example,
                    // two stale copies are both removed and one entry is added.
                    while (existingDrivers.Count > 0)
                    {
                        var existingDriver = existingDrivers[0];
                        allSelections.Remove(existingDriver);
                        existingDrivers.Remove(existingDriver);
                    }
                    allSelections.Add(driver);
                }
                else
                {
                    // Only the first match is removed; the select path above keeps a single copy
                    // per driver.
                    int selectionIndex = allSelections.FindIndex(x => x.Id == driver.Id && x.OrgId == driver.OrgId);

                    if (selectionIndex >= 0)
                        allSelections.RemoveAt(selectionIndex);
                }
            }
            else
            {
                allSelections = new List<DriverEntity>() { driver };
            }

            // Flags the organisation after its first explicit choice, which stops
            // InitializeDriverSelectionsAsync from selecting all its drivers again.
            if (await GetHasSelectedDriversForOrgAsync(driver.OrgId) is false)
            {
                await SaveHasSelectedDriversForOrgAsync(driver.OrgId);
            }
            if (allSelections.Count > 0)
                userSettings.HasSelections = true;

            await cacheManager.Invalidate("SelectedDrivers");
            await cacheManager.GetOrFetchObject("SelectedDrivers", async () => {
                return allSelections;
            }, CacheExpiry.Never);

        }

        /// <summary>
        /// Counts the selected organisation's stored selections that lie on its selected sites,
        /// through GetDriverSelectionsBySite. The count is 0 when there is no organisation, no site
        /// selection list or no stored selections.
        /// </summary>
        public async Task<int> GetSelectedDriverCount()
        {
            int count = 0;

            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var selectedSites = await GetSiteSelectionsByOrgId(selectedOrg.Id);
                
                if (selectedSites != null)
                {
                        var selectedDrivers = await GetDriverSelectionsBySite(selectedSites, selectedOrg.Id);

                        if (selectedDrivers != null)
                        {
                            count = selectedDrivers.Count;
                        }
                }
            
            }

            return count;
        }

        /// <summary>
        /// Looks the driver up in the organisation's list. An Id not in the list yields a
        /// placeholder with that Id, an empty name and employee number, and FmDriverId "0". Null
        /// comes back only when no organisation is selected or the driver list is null.
        /// </summary>
        public async Task<DriverEntity> GetDriverById(long id)
        {
            DriverEntity driver = null;

            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var drivers = await GetDriversForOrg(false);

                if(drivers != null)
                {
                    driver = drivers.FirstOrDefault(x => x.Id == id);

                    if (driver == null)
                        driver = new DriverEntity { Name = string.Empty, Id = id, FmDriverId = "0", EmployeeNumber = string.Empty };
                }
            }
            return driver;
        }

        /// <summary>
        /// Runs only when IsFirstTimeFor_17_15 returns false. SaveDriverSelection is called with
        /// driverOnly, so the stored selections become just the current user's driver.
        /// </summary>
        public async Task SelectDriverForCurrentUser()
        {
            var isFirstTime = await IsFirstTimeFor_17_15();
            if (!isFirstTime)
            {
                var driversForOrg = await GetDriversForOrg(false);

                // This is null when the current user is not in the organisation's driver list, and
                // the driver selections are then left as they are.
                var driver = driversForOrg.FirstOrDefault(x => x.Id == userSettings.UserProfile.Id);
                if (driver != null)
                    await SaveDriverSelection(driver, true);
            }
        }

        #endregion        

        #region Events

        /// <summary>
        /// Reads the organisation's events from the EventList cache. The API is called only when
        /// nothing is cached or when ignoreCache has cleared the entry.
        /// </summary>
        public async Task<List<EventEntity>> GetEventsForOrg(bool selectAllEvents = false, bool ignoreCache = false)
        {
            if (ignoreCache)
                await cacheManager.Invalidate("EventList");

            var events = await cacheManager.GetOrFetchObject("EventList", async () =>
            {
                var fetched = await GetEventsFromApi(selectAllEvents);
                // Runs without being awaited, once per fetch from the API.
                _ = Task.Run(async () => { await SaveEventSelectionsInList(false); });
                return fetched;
            }, CacheExpiry.Never);


            // Ordering by Selected puts false first, so unselected events come before selected
            // ones, each group sorted by name. A null list stays null.
            return events?.OrderBy(x => x.Selected).ThenBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Returns null when no organisation is selected; otherwise returns the mapped API events.
        /// </summary>
        private async Task<List<EventEntity>> GetEventsFromApi(bool selectAllEvents)
        {
            List<EventEntity> events = null;

            var selectedOrg = await GetSelectedOrganisationAsync();
            if (selectedOrg != null)
            {
                var eventsFromApi = await apiDataService.GetEventCollectionByOrgIdAsync();

                // DistinctBy below keeps the first event for each Id.
                events = eventsFromApi.Map<List<EventEntity>>();
            }

            // Removing duplicate items
            return events?.DistinctBy(x => x.Id).ToList();

        }


        public async Task<List<EventEntity>> GetAllEventSelections()
        {
            // Like GetAllDriverSelections, this only reads what is stored under SelectedEvents, or
            // null.
            var selections = await cacheManager.GetOrFetchObject<List<EventEntity>>("SelectedEvents", async () =>
            {
                return null;
            }, CacheExpiry.Never);

            return selections;
        }

        public async Task<List<EventEntity>> GetEventSelectionsByOrgId(long orgId)
        {
            List<EventEntity> selectionsByOrgId = null;
            var allSelections = await cacheManager.GetOrFetchObject<List<EventEntity>>("SelectedEvents", async () =>
            {
                return null;
            }, CacheExpiry.Never);

            if (allSelections != null)
            {
                selectionsByOrgId = allSelections.Where(x => x.OrgId == orgId).ToList();
            }

            return selectionsByOrgId;
        }

        /// <summary>
        /// Merges a batch. Every stored entry whose Id appears in the batch is dropped, from any
        /// organisation, and then only the batch entries with Selected set are added back. The list
        /// is stored directly with InsertObject.
        /// </summary>
        public async Task SaveEventSelections(List<EventEntity> selectedEvents)
        {
            var allEventSelections = await GetAllEventSelections();

            if (allEventSelections != null)
            {
                var selectedEventIds = new HashSet<long>(selectedEvents.Select(x => x.Id));
                allEventSelections.RemoveAll(x => selectedEventIds.Contains(x.Id));
            }
            else
            {
                allEventSelections = new List<EventEntity>();
            }

            var newSelectedEvents = selectedEvents.Where(x => x.Selected);

            allEventSelections.AddRange(newSelectedEvents);
            await cacheManager.InsertObject("SelectedEvents", allEventSelections, CacheExpiry.Never);
        }

        /// <summary>
        /// A selected event is appended to the stored list. An unselected one removes the first
        /// stored entry with its Id, from any organisation. When nothing is stored, the list
        /// becomes just this event.
        /// </summary>
        public async Task SaveEventSelection(EventEntity @event)
        {
            var allEventSelections = await GetAllEventSelections();

            if (allEventSelections != null)
            {
                if (@event.Selected)
                {
                    allEventSelections.Add(@event);
                }
                else
                {
                    int selectionIndex = allEventSelections.FindIndex(x => x.Id == @event.Id);

                    if (selectionIndex >= 0)
                        allEventSelections.RemoveAt(selectionIndex);
                }
            }
            else
            {
                allEventSelections = new List<EventEntity>() { @event };
            }
            await cacheManager.Invalidate("SelectedEvents");
            await cacheManager.GetOrFetchObject("SelectedEvents", async () => {
                return allEventSelections;
            }, CacheExpiry.Never);
        }

        public async Task InitializeEventSelectionsAsync()
        {
            var selectedOrg = await GetSelectedOrganisationAsync();
            // If nothing is cached yet, this may fill the EventList cache from the API.
            var all = await GetEventsForOrg(false);
            var allSelections = await GetAllEventSelections();

            if (allSelections == null)
            {
                allSelections = new List<EventEntity>();
            }

            // Unlike drivers, events are reset to all events on every initialisation while within
            // the limit, which replaces any earlier choice for this organisation. When no
            // organisation is selected, the selections are kept as they are.
            if (all != null && selectedOrg != null && all.Count <= selectAllEventsLimit)
            {
                allSelections.RemoveAll(x => x.OrgId == selectedOrg.Id);
                allSelections.AddRange(all);
            }

            await cacheManager.Invalidate("SelectedEvents");
            await cacheManager.GetOrFetchObject("SelectedEvents", async () => {
                return allSelections;
            }, CacheExpiry.Never);
        }

        /// <summary>
        /// Save selected event choices in a list
        /// </summary>
        public async Task SaveEventSelectionsInList(bool fetchFromApi = false)
        {
            // Copies stored selections onto the Selected flags of the event list, matching on Id
            // and OrgId. It then writes the flagged list back under EventList, so later
            // GetEventsForOrg reads see the flags. A null list is written back as null.
            var all = await GetEventsForOrg(fetchFromApi);

            if (all != null)
            {
                var allSelections = await GetAllEventSelections();

                if (allSelections == null)
                {
                    allSelections = new List<EventEntity>();
                }

                foreach (var @event in all)
                {
                    @event.Selected = (allSelections.FirstOrDefault(x => x.Id == @event.Id && x.OrgId == @event.OrgId) != null);
                }
            }

            await cacheManager.Invalidate("EventList");
            await cacheManager.GetOrFetchObject("EventList", async () => {
                return all;
            }, CacheExpiry.Never);




        }

        /// <summary>
        /// Counts all of the organisation's events, read through the EventList cache; 0 when the
        /// list is null.
        /// </summary>
        public async Task<int> GetAllEventsCount()
        {
            var allEvents = await GetEventsForOrg();

            return allEvents != null ? allEvents.Count : 0;
        }

        /// <summary>
        /// Counts stored event selections for the selected organisation; unlike the driver count,
        /// sites play no part.
        /// </summary>
        public async Task<int> GetSelectedEventsCount()
        {
            int count = 0;

            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                var selectedEvents = await GetEventSelectionsByOrgId(selectedOrg.Id);

                if (selectedEvents != null)
                {
                    count = selectedEvents.Count;
                }
            }

            return count;
        }

        #endregion

        #region Notifications

        /// <summary>
        /// Reads the in-memory notification list only; nothing is fetched.
        /// </summary>
        public async Task<List<ModelNotification>> GetNotificationsFromCache()
        {
            return await cacheManager.GetObjectInMemory<List<ModelNotification>>("NotificationsList");
        }

        /// <summary>
        /// Fetches notifications from the cached bound onward and merges them into the in-memory
        /// list, which is stored sorted by CreatedUtcTime, newest first. With no organisation
        /// selected, nothing is fetched or cached and an empty list is returned.
        /// </summary>
        public async Task<List<ModelNotification>> GetNotifications(bool forceRefresh)
        {
            var notifications = new List<ModelNotification>();
            List<ModelNotification> newNotifications = new List<ModelNotification>();
            var selectedOrg = await GetSelectedOrganisationAsync();

            if (selectedOrg != null)
            {
                DateTime? lastDateTime = null;

                if (forceRefresh)
                {
                    // With forceRefresh the cached list is dropped, so the read below finds
                    // nothing and the API is called with a null bound.
                    await cacheManager.Invalidate("NotificationsList");
                }

                // Get current cached data if exist
                // Fetch new data until the last date of cached notification list
                var oldNotifications = await cacheManager.GetObjectInMemory<List<ModelNotification>>("NotificationsList");

                if(oldNotifications != null && oldNotifications.Count > 0)
                {
                    // The CreatedUtcTime of the final cached entry is the bound sent to the API.
                    lastDateTime = oldNotifications.Last().CreatedUtcTime;
                }
                
                newNotifications = await apiDataService.GetNotificationCollectionOnDemandByUserIdAsync(lastDateTime);

                if (oldNotifications != null)
                {
                    notifications.AddRange(oldNotifications);
                }

                if (newNotifications!=null)
                {
                    notifications.AddRange(newNotifications);
                }

                // Order by descending time
                // Cache new fetched data together with old data

                await cacheManager.Invalidate("NotificationsList");

                // Old and new entries are concatenated and re-sorted, newest first, before being
                // stored in memory.
                await cacheManager.InsertObjectInMemory("NotificationsList", notifications.OrderByDescending(x => x.CreatedUtcTime).ToList(), CacheExpiry.Never);
            }


            // Only the newly fetched entries are returned, and they are null if the API returned
            // null. The merged list is read through GetNotificationsFromCache.
            return newNotifications;
        }

        #endregion
    }
}

/*
 * Loads drivers, single drivers, sites and favourites through the injected IDataController, maps
 * entities to view models, and saves driver selections back through it. Each data call runs inside
 * BaseManager's CheckForErrorsAsync, tagged with a LanguageResolver error text and a function
 * name. NotificationDrivers caches a driver list for notifications: FetchNotificationDrivers fills
 * it, GetSelectedDriverIdList reads it, and InvalidateCache or ClearNotifications drop it.
 * ForceFetchDrivers is a one-shot flag that the next FetchDrivers hands to the data layer and then
 * resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.Managers
{
    public class DriverManager : BaseManager, IDriverManager
    {
        private readonly IDataController _dataContext;
        private readonly IOrganisationManager _orgManager;
        private readonly ISharedContext _sharedContext;

        public IMvxMessenger Messenger { get; set; }
        public IAuthenticationManager AuthManager { get; set; }

        public DriverManager(IDataController dataContext, IMvxMessenger messenger, IAuthenticationManager authManager, IOrganisationManager orgManager, ISharedContext sharedContext)
            : base(authManager)
        {
            _dataContext = dataContext;
            Messenger = messenger;
            AuthManager = authManager;
            _orgManager = orgManager;
            _sharedContext = sharedContext;
        }
        
        /// <summary>
        /// Only drops the reference, unlike ClearNotifications, which first empties the existing
        /// collection; the next FetchNotificationDrivers call then reads again.
        /// </summary>
        public void InvalidateCache() => NotificationDrivers = null;

        /// <summary>
        /// With mustfetch true nothing is read and an empty collection is returned; otherwise
        /// fetchAll chooses between every driver of the organisation and only the drivers of the
        /// selected sites.
        /// </summary>
        public async Task<MvxObservableCollection<DriverViewModel>> FetchDrivers(bool mustfetch = false, bool fetchAll = false)
        {
            return await CheckForErrorsAsync(async () =>
            {
                if (mustfetch)
                    return new MvxObservableCollection<DriverViewModel>();
                else
                {
                    List<Common.DriverEntity> selectedDrivers = new List<Common.DriverEntity>();
                    if (!fetchAll)
                    {
                        selectedDrivers = await _dataContext.GetDriversForOrgAndSelectedSites(ForceFetchDrivers);
                    }
                    else
                        selectedDrivers = await _dataContext.GetDriversForOrg(ForceFetchDrivers);
                    // Reset after the read so a forced fetch applies to one call only;
                    // ForceFetchDrivers must be set again to force the next one.
                    ForceFetchDrivers = false;
                    // A mapping failure yields the empty collection given to Utility.Try as
                    // returnValue rather than an exception reaching the caller.
                    return Utility.Try(() => new MvxObservableCollection<DriverViewModel>(selectedDrivers.Map<List<DriverViewModel>>()), message: "DriverManager failed to map drivers to view models!", returnValue: new MvxObservableCollection<DriverViewModel>());
                }
            },
            LanguageResolver.FetchDriversError, false, default(MvxObservableCollection<DriverViewModel>), fetchFromApi: true, fName: "FetchDrivers");
        }


        /// <summary>
        /// Reads every driver of the organisation and filters locally by each driver's
        /// SiteIdCollection; a null or empty result gives an empty collection.
        /// </summary>
        public async Task<MvxObservableCollection<DriverViewModel>> FetchDriversForSite(long siteId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var fetchedDriver = await _dataContext.GetDriversForOrg();

                var driversForSite = new List<Common.DriverEntity>();

                if (fetchedDriver != null && fetchedDriver.Count > 0)
                {
                    // In light mode the site filter is skipped and all organisation drivers are
                    // returned, so siteId has no effect there.
                    driversForSite = _sharedContext.IsLight ? fetchedDriver : fetchedDriver.Where(x => x.SiteIdCollection.Contains(siteId)).ToList();
                }

                return Utility.Try(() => new MvxObservableCollection<DriverViewModel>(driversForSite.Map<List<DriverViewModel>>()), message: "DriverManager failed to map drivers to view models!", returnValue: new MvxObservableCollection<DriverViewModel>());
            },
            LanguageResolver.FetchDriversForSiteError, false, default(MvxObservableCollection<DriverViewModel>), fetchFromApi: true, fName: "FetchDriversForSite");
        }

        public async Task<int> GetSelectedDriverCount()
        {
            return await CheckForErrorsAsync(async () => 
            {
                return await _dataContext.GetSelectedDriverCount();
            }, LanguageResolver.GetSelectedDriverCountError, false, 0, fetchFromApi: true, fName: "GetSelectedDriverCount");
        }

        public async Task<DriverEntity> LoadDriver(long driverId)
        {
            return await CheckForErrorsAsync(async () =>
            {
                return await _dataContext.GetDriverById(driverId);
            }, LanguageResolver.LoadDriverError, false, null, fetchFromApi: true, fName: "LoadDriver");
        }

        /// <summary>
        /// Not wrapped in CheckForErrorsAsync itself; the load's error handling comes from
        /// LoadDriver. Returns null when no driver comes back or it cannot be turned into a
        /// favourite.
        /// </summary>
        public async Task<FavouriteViewModel> LoadFavouriteDriver(long driverId)
        {
            var driver = await LoadDriver(driverId);

            if (driver != null)
            {
                var favourite = DriverToFavourite(driver);

                if (favourite != null)
                    return Utility.Try(() => favourite.Map<FavouriteViewModel>(), message: "DriverManager failed to map favourite to view model!");
            }
            return null;
        }

        /// <summary>
        /// Builds favourites from the selected drivers of the organisation's selected sites and
        /// drops any entry DriverToFavourite returns as null; a null driver list gives an empty
        /// list.
        /// </summary>
        public async Task<List<FavouriteViewModel>> LoadFavouriteDrivers()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var drivers = await _dataContext.GetSelectedDriversForOrgAndSelectedSites();

                if (drivers == null)
                    return new List<FavouriteViewModel>();

                return drivers.Select(DriverToFavourite).Where(d => d != null)
                    .ToList().Map<List<FavouriteViewModel>>();
            },
            LanguageResolver.LoadFavouriteDriversError, false, null, fetchFromApi: true, fName: "LoadFavouriteDrivers");
        }

        /// <summary>
        /// Returns false when no organisation is selected or it has zero selected sites; otherwise
        /// it loads the drivers of the selected sites, discards that list, and returns true.
        /// </summary>
        public async Task<bool> EnsureDrivers()
        {
            return await CheckForErrorsAsync(async () =>
            {
                var org = await _dataContext.GetSelectedOrganisationAsync();

                if (org != null)
                {
                    var siteCount = await _dataContext.GetSelectedSiteCount(org.Id);

                    if (siteCount == 0)
                        return false;
                }
                else
                    return false;

                await _dataContext.GetDriversForOrgAndSelectedSites();

                return true;
            }, LanguageResolver.EnsureDriversError, false, false, fetchFromApi: true, fName: "EnsureDrivers");
        }

        public async Task<Common.SiteEntity> GetSite(long siteId)
        {
            return await CheckForErrorsAsync(async () => await _dataContext.GetSiteById(siteId), LanguageResolver.GetSiteError, fetchFromApi: true, fName: "GetSite");
        }

        /// <summary>
        /// A null view model is ignored; otherwise it is mapped to an entity, that selection is
        /// saved, and HasSelections is awaited afterwards with its result unused.
        /// </summary>
        public async Task UpdateDriver(DriverViewModel driverVM)
        {
            await CheckForErrorsAsync(async () =>
            {
                if (driverVM != null)
                {
                    var driver = Utility.Try(() => driverVM.Map<DriverEntity>(), message: "DriverManager failed to map view model to driver!");
                    await _dataContext.SaveDriverSelection(driver);
                    await _dataContext.HasSelections();
                }
            
            }, LanguageResolver.UpdateDriverError, fetchFromApi: true, fName: "UpdateDriver");
        }

        /// <summary>
        /// The argument is passed only to the data layer; the wrapper is called with fetchFromApi
        /// true whatever the caller passes.
        /// </summary>
        public async Task UpdateDriverList(bool fetchFromApi = false)
        {
            await CheckForErrorsAsync(async () =>
            {
                await _dataContext.SaveDriverSelectionsInList(fetchFromApi);
            }, 
            LanguageResolver.UpdateDriverError, fetchFromApi: true, fName: "UpdateDriverList");
        }

        /// <summary>
        /// Reads only the cached NotificationDrivers, so it returns an empty list until
        /// FetchNotificationDrivers has run or after the cache is dropped. Example: drivers 4
        /// selected, 7 not, 9 selected give [4, 9].
        /// </summary>
        public List<long> GetSelectedDriverIdList()
        {
            if (NotificationDrivers == null)
                return new List<long>();

            return NotificationDrivers.Where(x => x.Selected).Select(x => x.DriverId).ToList();
        }

        /// <summary>
        /// Fills the cache with every organisation driver, not just those of selected sites, and
        /// only when it is empty or ignoreCache is true; ForceFetchDrivers still decides what
        /// FetchDrivers asks the data layer for.
        /// </summary>
        public async Task FetchNotificationDrivers(bool ignoreCache = false)
        {
            if (NotificationDrivers == null || ignoreCache)
                NotificationDrivers = await FetchDrivers(fetchAll: true);
        }

        public void ClearNotifications()
        {
            if (NotificationDrivers == null)
                return;

            // Emptying the collection first also clears it for anything still holding the same
            // instance, which nulling the property alone would not do.
            NotificationDrivers.Clear();
            NotificationDrivers = null;
        }

        /// <summary>
        /// Copies id, site, name and image from the driver, marks the favourite as a driver and
        /// gives it an empty description; a null driver gives null.
        /// </summary>
        static FavouriteEntity DriverToFavourite(DriverEntity driver)
        {
            if (driver == null)
                return null;

            return new FavouriteEntity
            {
                Id = driver.Id,
                SiteId = driver.SiteId,
                Name = driver.Name,
                Description = string.Empty,
                IsDriver = true,
                ImageUrl = driver.ImageUrl
            };
        }

        public MvxObservableCollection<DriverViewModel> NotificationDrivers { get; set; }
        /// <summary>
        /// One-shot flag read and reset by FetchDrivers.
        /// </summary>
        public bool ForceFetchDrivers { get; set; }
    }
}

/*
 * Contract through which view models get drivers as MvvmCross observable collections, along with
 * single driver and site entities, favourite wrappers and selection data. Implementers also hold
 * state that callers can read and replace: a notification driver collection and a flag for forcing
 * driver fetches. Separate members clear notifications and invalidate a cache.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using MvvmCross.ViewModels;
    using ViewModels.Favourites;

    public interface IDriverManager
    {
        /// <summary>
        /// Both flags default to false, so a call with no arguments sets neither option.
        /// </summary>
        Task<MvxObservableCollection<DriverViewModel>> FetchDrivers(bool mustfetch = false, bool fetchAll = false);
        Task<MvxObservableCollection<DriverViewModel>> FetchDriversForSite(long siteId);
        Task<int> GetSelectedDriverCount();
        Task<DriverEntity> LoadDriver(long driverId);
        Task<FavouriteViewModel> LoadFavouriteDriver(long driverId);
        Task<List<FavouriteViewModel>> LoadFavouriteDrivers();
        Task<SiteEntity> GetSite(long siteId);
        Task UpdateDriver(DriverViewModel driver);
        Task UpdateDriverList(bool fetchFromApi = false);
        MvxObservableCollection<DriverViewModel> NotificationDrivers { get; set; }
        List<long> GetSelectedDriverIdList();
        void ClearNotifications();
        void InvalidateCache();
        Task FetchNotificationDrivers(bool ignoreCache = false);
        bool ForceFetchDrivers { get; set; }
        Task<bool> EnsureDrivers();
    }
}

/*
 * Contract for loading positions for favourites, trips, sub-trips, drivers and assets. Positions
 * come back as MvvmCross observable collections or single entities. Trip reads take long ids and
 * an int view mode, while driver and asset reads take string ids. Two subscription tokens and
 * separate members for cache invalidation and map key clearing complete it.
 */
namespace TalsaTix.Fleet.Core.Managers
{
    using TalsaTix.Fleet.Common;
    using System.Threading.Tasks;
    using MvvmCross.Plugin.Messenger;
    using MvvmCross.ViewModels;
    using ViewModels.Favourites;

    public interface IPositionManager
    {
        void InvalidateCache();
        Task<MvxObservableCollection<FavouriteViewModel>> FetchLatestFavouritePositions(bool isLight, bool fetchFromCache = true);
        Task<MvxObservableCollection<PositionViewModel>> FetchPositionsForTrip(long tripId, int viewMode);
        Task<MvxObservableCollection<PositionViewModel>> FetchPositionsForSubTrip(long tripId, int viewMode, long subTripId);
        /// <summary>
        /// Neither cache flag has a default here, unlike the plural fetch, so callers must pass
        /// both.
        /// </summary>
        Task<FavouriteViewModel> FetchLatestFavouritePosition(FavouriteViewModel favourite, bool fetchFromCache, bool mustFetch);
        Task<ExtendedPositionEntity> LoadPositionForDriver(string driverId, int viewMode, bool fetchFromCache = true);
        /// <summary>
        /// The parameter named viweMode plays the role that viewMode plays in the driver overload.
        /// </summary>
        Task<ExtendedPositionEntity> LoadPositionForAsset(string assetId, int viweMode, bool fetchFromCache = true);
        /// <summary>
        /// MvvmCross keeps a messenger subscription active while its token is held, so each token
        /// property keeps its subscription active while it holds the token.
        /// </summary>
        MvxSubscriptionToken MapRefreshToken { get; set; }
        MvxSubscriptionToken MapClearActiveTrailToken { get; set; }

        void ClearMapKey();
    }
}

/*
 * Contract for fetching trips for an asset or driver, sub-trips and trip events, and saving a
 * trip. Collections come back as MvvmCross observable collections. Two settable properties, a trip
 * event entity and a refresh flag, are held by implementers for callers to share.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Fleet.Core.Managers
{
    using System.Threading.Tasks;
    using MvvmCross.ViewModels;

    public interface ITripManager
    {
        /// <summary>
        /// Every argument after assetId is nullable and defaults to null, so a call with only
        /// assetId passes no cost, fuel, date or before/after trip position.
        /// </summary>
        Task<MvxObservableCollection<ITripDataModel>> FetchTripsForAsset(
            long assetId, long? lastCostEntryId = null, long? lastFuelEntryId = null, ModelZonedDateTime lastEntryDate = null, long? beforeTripId = null, long? afterTripId = null);

        Task<MvxObservableCollection<ITripDataModel>> FetchTripsForDriver(
            long driverId, long? lastCostEntryId = null, long? lastFuelEntryId = null, ModelZonedDateTime lastEntryDate = null, long? beforeTripId = null, long? afterTripId = null);

        Task<MvxObservableCollection<SubTripViewModel>> FetchSubTripsForTrip(long tripId, int viewMode);
        /// <summary>
        /// With no optional arguments, hasEndDate and onlyEventsWithPositions are false and
        /// subTripId is null, so no sub-trip is named.
        /// </summary>
        Task<MvxObservableCollection<TripEventViewModel>> FetchEventsForTrip(long tripId, int viewMode, bool hasEndDate = false, long? subTripId = null, bool onlyEventsWithPositions = false);
        Task<bool> SaveTrip(TripEntity trip);
        TripEventEntity TripEvent { get; set; }
        bool RefreshTripData { get; set; }
    }
}

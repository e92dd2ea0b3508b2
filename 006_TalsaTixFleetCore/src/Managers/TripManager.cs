/*
 * Every public call runs its data controller work inside the base class's CheckForErrorsAsync,
 * together with a localised error text. The inner work maps the returned entities to row view
 * models with Map. Asset and driver timelines share one private FetchTrips and are told apart only
 * by the isAsset flag. The paging cursors are passed through untouched to GetTripsForFavourite.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalsaTix.Fleet.Core.Managers
{
    /// <summary>
    /// Builds the trip timeline of an asset or driver from the data controller's combined trip
    /// information: trips, costs and fuel purchases as row view models, newest first. Also loads
    /// the sub-trips and events of one trip.
    /// </summary>
    public class TripManager : BaseManager, ITripManager
    {
        private readonly IDataController _dataContext;

        public TripEventEntity TripEvent { get; set; }

        public bool RefreshTripData { get; set; }

        public TripManager(IDataController dataContext, IAuthenticationManager authManager) : base(authManager)
        {
            _dataContext = dataContext;
        }

        public async Task<MvxObservableCollection<ITripDataModel>> FetchTripsForAsset(
            long assetId, long? lastCostEntryId = null, long? lastFuelEntryId = null, ModelZonedDateTime lastEntryDate = null, long? beforeTripId = null, long? afterTripId = null)
        {
            // favouriteId carries the asset id here and the driver id in FetchTripsForDriver; only
            // isAsset tells the data controller which one it is.
            return await CheckForErrorsAsync(() => FetchTrips(assetId, true, lastCostEntryId, lastFuelEntryId, lastEntryDate, beforeTripId, afterTripId),
                LanguageResolver.FetchTripsForAssetError);
        }

        public async Task<MvxObservableCollection<ITripDataModel>> FetchTripsForDriver(
            long driverId, long? lastCostEntryId = null, long? lastFuelEntryId = null, ModelZonedDateTime lastEntryDate = null, long? beforeTripId = null, long? afterTripId = null)
        {
            return await CheckForErrorsAsync(() => FetchTrips(driverId, false, lastCostEntryId, lastFuelEntryId, lastEntryDate, beforeTripId, afterTripId),
                LanguageResolver.FetchTripsForDriverError);
        }

        /// <summary>
        /// The rows are ordered by start time, newest first, so the last row carries the cursors for
        /// the next page.
        /// </summary>
        private async Task<MvxObservableCollection<ITripDataModel>> FetchTrips(long favouriteId, bool isAsset, long? lastCostEntryId, long? lastFuelEntryId, ModelZonedDateTime lastEntryDate, long? beforeTripId, long? afterTripId)
        {
            // The controller takes the trip cursors before the cost and fuel cursors, unlike this
            // method's parameter order, so keep the arguments in this order when editing.
            var data = await _dataContext.GetTripsForFavourite(favouriteId, isAsset, beforeTripId, afterTripId, lastCostEntryId, lastFuelEntryId, lastEntryDate);

            var rows = new List<ITripDataModel>();
            // Trips, costs and fuel purchases are mapped separately and then merged into one list
            // of ITripDataModel.
            rows.AddRange(data.Trips.Map<List<TripViewModel>>());
            rows.AddRange(data.Costs.Map<List<CostViewModel>>());
            rows.AddRange(data.FuelPurchases.Map<List<FuelPurchaseItemViewModel>>());

            // Rows without a start date sort as DateTime.MinValue and so come last.
            // OrderByDescending is stable, so rows with equal times keep the order in which they
            // were added: a trip and a cost that both start at 10:00 UTC show the trip first.
            return new MvxObservableCollection<ITripDataModel>(rows.OrderByDescending(x => x.StartDate?.DateTimeUtc ?? DateTime.MinValue));
        }

        /// <summary>
        /// viewMode is passed to the data controller unchanged.
        /// </summary>
        public async Task<MvxObservableCollection<SubTripViewModel>> FetchSubTripsForTrip(long tripId, int viewMode)
        {
            return await CheckForErrorsAsync(async () =>
            {
                var subTrips = await _dataContext.GetSubTrips(tripId, viewMode);
                return new MvxObservableCollection<SubTripViewModel>(subTrips.Map<List<SubTripViewModel>>());
            }, LanguageResolver.FetchSubTripsForTripError);
        }

        /// <summary>
        /// Never returns null: a failure gives an empty list, which callers iterate as it is.
        /// </summary>
        public async Task<MvxObservableCollection<TripEventViewModel>> FetchEventsForTrip(long tripId, int viewMode, bool hasEndDate = false, long? subTripId = null, bool onlyEventsWithPositions = false)
        {
            return await CheckForErrorsAsync(async () =>
            {
                // Here onlyEventsWithPositions comes before subTripId, the reverse of this
                // method's own parameter order.
                var events = await _dataContext.GetEventsForTrip(tripId, viewMode, hasEndDate, onlyEventsWithPositions, subTripId);
                return new MvxObservableCollection<TripEventViewModel>(events.Map<List<TripEventViewModel>>());
            }, LanguageResolver.EventFetchError, true, new MvxObservableCollection<TripEventViewModel>());
        }

        public async Task<bool> SaveTrip(TripEntity trip)
        {
            // The result is the controller's own bool.
            return await CheckForErrorsAsync(async () => await _dataContext.SaveTrip(trip), LanguageResolver.SaveTripError);
        }
    }
}

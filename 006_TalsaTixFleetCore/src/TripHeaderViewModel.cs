/*
 * Builds the header row for a trip and opens it on the map. It holds the trip's ids, start time
 * and trip records. Its command fills those records with details from the favourite driver or
 * asset, then moves to the map. The command is created on first read. When it runs, it reads
 * TripData, TripId and FavouriteId, so these need to be set beforehand. It looks up favourites
 * through the asset and driver managers and changes each record in place before it builds the map
 * parameter.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Newtonsoft.Json;
using Nito.AsyncEx;
using Nito.AsyncEx.Synchronous;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalsaTix.Fleet.Core
{
    public class TripHeaderViewModel : BaseViewModel, ITripDataModel
    {
        // Maintaining the instance variables:

        private readonly IApplicationConfiguration _appConfigService;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private long _tripId;
        private string _startTimeIsoDtStr;
        private MvxAsyncCommand _tripHeaderCommand;
        public TripHeaderViewModel(IApplicationConfiguration appConfigService,
                                   IAssetManager assetManager,
                                   IDriverManager driverManager,
                                   IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _appConfigService = appConfigService;
            _assetManager = assetManager;
            _driverManager = driverManager;
        }

        public Mobile.Core.WebApi.Shared.Models.Helpers.ModelZonedDateTime StartDate { get; set; }

        public List<long> TripIds { get; set; } // single and group trips
        public long FavouriteId { get; set; }

        public List<TripEntity> TripData { get; set; }
        /// <summary>
        /// Raises a property change so bound views update. The map parameter is filled from the
        /// backing field.
        /// </summary>
        public long TripId
        {
            get => _tripId;
            set
            {
                _tripId = value;
                RaisePropertyChanged(() => TripId);
            }
        }

        public string StartTimeIsoDTStr
        {
            get => _startTimeIsoDtStr;
            set
            {
                _startTimeIsoDtStr = value;
                RaisePropertyChanged(() => StartTimeIsoDTStr);
            }
        }

        public ICommand TripHeaderCommand
        {
            get
            {
                // Created once and cached, so every read returns the same command instance.
                _tripHeaderCommand = _tripHeaderCommand ?? new MvxAsyncCommand(DoTripHeaderAsync);
                return _tripHeaderCommand;
            }
        }

        private async Task DoTripHeaderAsync()
        {
            // redirect to MapVM the header row VM props (from TripVM) that are needed top display the trip header on the map

            var isDriver = false;
            bool hasEvents = false;

            // When TripData is null or empty, all lookups are skipped. isDriver and hasEvents then
            // stay false, and the map still opens with TripData exactly as it was given.
            if (TripData != null && TripData.Count > 0)
            {
                // The first record decides driver mode or asset mode for the whole list. If it is
                // a driver trip, the favourite is the driver with TripData[0].DriverId.
                isDriver = TripData[0].IsDriver;
                // True as soon as any record has at least one event. For example, event counts of
                // 0, 0 and 3 give true.
                hasEvents = TripData.Any(x => x.NumberOfEvents > 0);

                FavouriteViewModel favourite;
                if (isDriver)
                {
                    favourite = await _driverManager.LoadFavouriteDriver(TripData[0].DriverId);
                }
                else
                {
                    favourite = _assetManager.LoadFavouriteAsset(TripData[0].AssetId);
                }
                // The asset and the driver are both loaded in either mode, so each record can name
                // the side that is not the favourite.
                var asset = _assetManager.LoadFavouriteAsset(TripData[0].AssetId);
                var driver = await _driverManager.LoadFavouriteDriver(TripData[0].DriverId);

                // Records are only filled when the favourite lookup returns a value. If it is
                // null, TripData goes to the map with its names and icons unchanged.
                if (favourite != null)
                {

                    // Get a EventData - for the favourite icon and other info
                    foreach (TripEntity item in TripData)
                    {
                        item.Name = favourite.Name;
                        // In driver mode the associated name is the asset's name, and otherwise it
                        // is the driver's name. It is null when that lookup returned null.
                        item.AssociatedName = isDriver ? asset?.Name : driver?.Name;
                        item.ImageUrl = favourite.ImageUrl;
                        // Driver mode uses a fixed glyph built from a hex code. Asset mode
                        // converts the favourite's own icon and gives null when the favourite has
                        // no icon.
                        item.FavouriteIcon = isDriver ? AssetIcon.HexToChar("e628") : favourite.Icon?.ConvertAssetIconToFontCharacter();
                        item.FavouriteIconColour = favourite.IconColor;
                        // A name that is null, empty or whitespace is replaced with translated
                        // placeholder text, chosen by mode.
                        if (string.IsNullOrWhiteSpace(item.AssociatedName))
                        {
                            item.AssociatedName = isDriver ? Extensions.ToTranslatedNoAssociatedVehicleOrAssetText(SharedContext.IsLight) : Extensions.ToTranslatedNoDefaultUserOrDriverText(SharedContext.IsLight);
                        }
                    }
                }
            }

            MapParameter _mapParameter = new MapParameter
            {
                // favouriteId needed so that the map can ensure the correct colour icon is being used
                FavouriteId = FavouriteId,
                TripId = _tripId,
                TripData = TripData,
                IsDriver = isDriver,
                HasEvents = hasEvents,
                MapContentType = MapContentType.EventTrips,
                MapTripOption = MapTripOption.TripTracking
            };
            // With ConfigureAwait(false) the rest may not resume on the UI thread. Nothing runs
            // after this call.
            await NavigationService.NavigateForMap(Messenger, _appConfigService, _mapParameter, true).ConfigureAwait(false);
        }
    }
}

/*
 * Holds one sub-trip's values as bindable properties and builds display strings from them, such as
 * times formatted in the user's language, values joined with their units, and addresses with a
 * fallback. Four lazily created commands copy the sub-trip's ids and flags into a MapParameter,
 * with the instance itself as SelectedTrip, and navigate either to the events screen or through
 * NavigateForMap to a map. SetExceedsTargetedFuel loads the vehicle's asset once, caches it, and
 * compares the parsed fuel consumption with the asset's target. The injected time-format and
 * user-settings services are read on every formatted-time getter call, not captured at
 * construction.
 */
using TalsaTix.Fleet.Common;
using System;
using System.Globalization;
using System.Resources;
using System.Threading.Tasks;
using TalsaTix.Fleet.Data.Settings;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using TalsaTix.Mobile.Core.WebApi.Shared;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Core;
using TalsaTix.Fleet.Core.Helpers;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Language;

namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// The Trip* properties further down are thin aliases of the depart and halt formatters.
    /// Everything else in the class is either stored data, a getter derived from that data, or a
    /// navigation command.
    /// </summary>
    public class SubTripViewModel : BaseViewModel, ISubTripModel, ITripBaseModel
    {
        /// <summary>
        /// Only the three map commands use this: they pass it straight through to NavigateForMap,
        /// and nothing here reads it directly.
        /// </summary>
        private readonly IApplicationConfiguration _appConfigService;
        /// <summary>
        /// Read only by SetExceedsTargetedFuel, which uses it to load the asset for AssetId.
        /// </summary>
        private readonly IAssetManager _assetManager;
        /// <summary>
        /// Passed to the date and time extension helpers on every read of a formatted time getter.
        /// </summary>
        private readonly ITimeFormatUtil _timeFormatUtil;
        /// <summary>
        /// LanguageToUse is read on every formatted time getter call, so a language change shows up
        /// the next time a getter is read, without rebuilding this instance.
        /// </summary>
        private readonly IUserSettings _userSettings;
        public MapViewModel ParentMapViewModel { get; set; }

        /// <summary>
        /// The constructor only stores the services and does no loading. Every data property starts
        /// at its default (null strings, zero ids and coordinates, false flags) until the creator
        /// assigns it.
        /// </summary>
        public SubTripViewModel(
            IApplicationConfiguration appConfigService,
            IAssetManager assetManager,
            ITimeFormatUtil timeFormatUtil,
            IUserSettings userSettings,
            IMvxLogProvider logProvider,
            IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _appConfigService = appConfigService;
            _assetManager = assetManager;
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;
        }

        #region Fields 

        private string _name;
        /// <summary>
        /// Most setters below follow one pattern: assign the backing field, then raise
        /// PropertyChanged for that property alone, even if the value did not change. Derived
        /// getters such as DisplayDistance or StartAddress never get a notification of their own,
        /// so a view bound to them sees new values only when it reads them again.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        private string _associatedName;
        public string AssociatedName
        {
            get { return _associatedName; }
            set
            {
                _associatedName = value;
                RaisePropertyChanged(() => AssociatedName);
            }
        }


        /// <summary>
        /// IsDriver and FavouriteId are plain auto-properties without change notification. The only
        /// place they are read is the MapParameter objects built by the commands.
        /// </summary>
        public bool IsDriver { get; set; }

        public long FavouriteId { get; set; }


        /// <summary>
        /// TripId is a long while SubTripId is an int. Every command copies both into its
        /// MapParameter.
        /// </summary>
        private  long _tripId;
        public  long TripId
        {
            get { return _tripId; }
            set
            {
                _tripId = value;
                RaisePropertyChanged(() => TripId);
            }
        }

        private int _subTripId;
        public int SubTripId
        {
            get { return _subTripId; }
            set
            {
                _subTripId = value;
                RaisePropertyChanged(() => SubTripId);
            }
        }

        private long _assetId;
        public long AssetId
        {
            get { return _assetId; }
            set
            {
                _assetId = value;
                RaisePropertyChanged(() => AssetId);
            }
        }

        /// <summary>
        /// Each time point (depart, halt, start timestamp, end timestamp) is held as three strings:
        /// an ISO date-time, a time-zone short code and a UTC ISO date-time. The formatted getters
        /// combine all three.
        /// </summary>
        private string _departIsoDtStr;
        public string DepartIsoDTStr
        {
            get { return _departIsoDtStr; }
            set
            {
                _departIsoDtStr = value;
                RaisePropertyChanged(() => DepartIsoDTStr);
            }
        }

        private string _departTzShortCode;
        public string DepartTZShortCode
        {
            get { return _departTzShortCode; }
            set
            {
                _departTzShortCode = value;
                RaisePropertyChanged(() => DepartTZShortCode);
            }
        }
        private string _departUtcIsoDtStr;
        public string DepartUtcIsoDTStr
        {
            get { return _departUtcIsoDtStr; }
            set
            {
                _departUtcIsoDtStr = value;
                RaisePropertyChanged(() => DepartUtcIsoDTStr);
            }
        }

        /// <summary>
        /// Joins three parts with single spaces: the ISO string formatted by ToCultureDateString in
        /// the culture named by LanguageToUse, the short code, and Utility.LastUpdated of the UTC
        /// string. CultureInfo.GetCultureInfo throws if LanguageToUse is null or not a known
        /// culture name. A null short code leaves two adjacent spaces, because interpolation
        /// renders null as empty.
        /// </summary>
        public string DepartTime
        {
            get
            {
                return $"{_departIsoDtStr.ToCultureDateString(_timeFormatUtil,CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {_departTzShortCode} {TalsaTix.Fleet.Core.Helpers.Utility.LastUpdated(_departUtcIsoDtStr)}";
            }
        }

        /// <summary>
        /// Gives only the time part, via ToTripTimeString. Interpolating a single value merely
        /// turns the helper's result into a string, with null becoming empty.
        /// </summary>
        public string DepartHour
        {
            get
            {
                return $"{_departIsoDtStr.ToTripTimeString(_timeFormatUtil,CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))}";
            }
        }
        /// <summary>
        /// ToUpper uses the current culture. For example, if the label helper returned "pm" and the
        /// code were "CET", this getter would give "PM CET".
        /// </summary>
        public string DepartTimeTzCode
        {
            get
            {
                return $"{_departIsoDtStr.ToTripTimeLabelString(_timeFormatUtil,CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)).ToUpper()} {_departTzShortCode}";
            }
        }



        /// <summary>
        /// The halt fields and getters repeat the depart ones exactly; they differ only in which
        /// backing strings they read.
        /// </summary>
        private string _haltIsoDtStr;
        public string HaltIsoDTStr
        {
            get { return _haltIsoDtStr; }
            set
            {
                _haltIsoDtStr = value;
                RaisePropertyChanged(() => HaltIsoDTStr);
            }
        }

        private string _haltTzShortCode;
        public string HaltTZShortCode
        {
            get { return _haltTzShortCode; }
            set
            {
                _haltTzShortCode = value;
                RaisePropertyChanged(() => HaltTZShortCode);
            }
        }

        private string _haltUtcIsoDtStr;
        public string HaltUtcIsoDTStr
        {
            get { return _haltUtcIsoDtStr; }
            set
            {
                _haltUtcIsoDtStr = value;
                RaisePropertyChanged(() => HaltUtcIsoDTStr);
            }
        }

        /// <summary>
        /// Same layout as DepartTime, built from the three halt strings.
        /// </summary>
        public string HaltTime
        {
            get
            {
                return $"{_haltIsoDtStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {_haltTzShortCode} {TalsaTix.Fleet.Core.Helpers.Utility.LastUpdated(_haltUtcIsoDtStr)}";
            }
        }

        public string HaltHour
        {
            get
            {
                return $"{_haltIsoDtStr.ToTripTimeString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))}";
            }
        }
        public string HaltTimeTzCode
        {
            get
            {
                return $"{_haltIsoDtStr.ToTripTimeLabelString(_timeFormatUtil,CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)).ToUpper()} {_haltTzShortCode}";
            }
        }


  

        /// <summary>
        /// Duration, distance, speed, odometer and fuel values are kept as preformatted strings.
        /// Only SetExceedsTargetedFuel parses one of them, the fuel consumption.
        /// </summary>
        private string _duration;
        public string Duration
        {
            get { return _duration; }
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        private string _distance;
        public string Distance
        {
            get { return _distance; }
            set
            {
                _distance = value;
                RaisePropertyChanged(() => Distance);
            }
        }


        private string _distanceUnit;
        public string DistanceUnit
        {
            get { return _distanceUnit; }
            set
            {
                _distanceUnit = value;
                RaisePropertyChanged(() => DistanceUnit);
            }
        }

        /// <summary>
        /// Appends the unit only when a value exists. For example, "12.5" with "km" gives "12.5
        /// km", and a null or empty distance gives an empty string even if a unit is set. A value
        /// with a null unit yields a trailing space ("12.5 ").
        /// </summary>
        public string DisplayDistance
        {
            get => !String.IsNullOrEmpty(_distance) ? _distance + " " + _distanceUnit : String.Empty;
        }

        private string _maxSpeed;
        public string MaxSpeed
        {
            get { return _maxSpeed; }

            set
            {
                _maxSpeed = value;
                RaisePropertyChanged(() => MaxSpeed);
            }
        }

        private string _maxSpeedUnit;
        public string MaxSpeedUnit
        {
            get { return _maxSpeedUnit; }
            set
            {
                _maxSpeedUnit = value;
                RaisePropertyChanged(() => MaxSpeedUnit);
            }
        }

        /// <summary>
        /// Same rule as DisplayDistance: the value and unit joined by one space, or empty when
        /// MaxSpeed is null or empty.
        /// </summary>
        public string DisplayMaxSpeed
        {
            get => !String.IsNullOrEmpty(_maxSpeed) ? _maxSpeed + " " + _maxSpeedUnit : String.Empty;
        }

        private string _odometer;

        public string Odometer
        {
            get { return _odometer; }

            set
            {
                _odometer = value;
                RaisePropertyChanged(() => Odometer);
            }
        }



        private string _odometerUnit;

        public string OdometerUnit
        {
            get { return _odometerUnit; }
            set
            {
                _odometerUnit = value;
                RaisePropertyChanged(() => OdometerUnit);
            }
        }

        /// <summary>
        /// Same value-plus-unit rule, applied to the odometer reading.
        /// </summary>
        public string DisplayOdometer
        {
            get => !String.IsNullOrEmpty(_odometer) ? _odometer + " " + _odometerUnit : String.Empty;
        }

        private string _fuelConsumption;

        public string FuelConsumption
        {
            get { return _fuelConsumption; }

            set
            {
                _fuelConsumption = value;
                RaisePropertyChanged(() => FuelConsumption);
            }
        }

        private string _fuelConsumptionUnit;
        public string FuelConsumptionUnit
        {
            get { return _fuelConsumptionUnit; }
            set
            {
                _fuelConsumptionUnit = value;
                RaisePropertyChanged(() => FuelConsumptionUnit);
            }
        }

        /// <summary>
        /// Same value-plus-unit rule; the unit alone never produces text.
        /// </summary>
        public string DisplayFuelConsumption
        {
            get => !String.IsNullOrEmpty(_fuelConsumption) ? _fuelConsumption + " " + _fuelConsumptionUnit : String.Empty;
        }

        /// <summary>
        /// True exactly when FuelConsumption is null or empty, because DisplayFuelConsumption is
        /// empty only in that case.
        /// </summary>
        public bool HideFuelConsumption => String.IsNullOrEmpty(DisplayFuelConsumption);
        /// <summary>
        /// Stays false until SetExceedsTargetedFuel runs, unless a caller sets it through the
        /// public setter.
        /// </summary>
        private bool _exceedsTargetedFuel;
        public bool ExceedsTargetedFuel
        {
            get { return _exceedsTargetedFuel; }
            set
            {
                _exceedsTargetedFuel = value;
                RaisePropertyChanged(() => ExceedsTargetedFuel);
            }
        }


        /// <summary>
        /// Drives both HasEvents and DisplayNumberOfEvents, neither of which is notified when this
        /// changes.
        /// </summary>
        private int _numberOfEvents;
        public int NumberOfEvents
        {
            get { return _numberOfEvents; }
            set
            {
                _numberOfEvents = value;
                RaisePropertyChanged(() => NumberOfEvents);
            }
        }

        /// <summary>
        /// For example, 3 becomes "3 " followed by the localized NumberEvents text. Zero still
        /// produces text, so hiding has to rely on HasEvents.
        /// </summary>
        public string DisplayNumberOfEvents => NumberOfEvents.ToString() + " " + LanguageResolver.NumberEvents;

        private bool _hasStartPosition;
        public bool HasStartPosition
        {
            get { return _hasStartPosition; }
            set
            {
                _hasStartPosition = value;
                RaisePropertyChanged(() => HasStartPosition);
            }
        }


        private string _startTimeStampIsoDtStr;

        public string StartTimeStampIsoDTStr
        {
            get { return _startTimeStampIsoDtStr; }
            set
            {
                _startTimeStampIsoDtStr = value;
                RaisePropertyChanged(() => StartTimeStampIsoDTStr);
            }
        }

        private string _startTimeStampTzShortCode;
        public string StartTimeStampTZShortCode
        {
            get { return _startTimeStampTzShortCode; }
            set
            {
                _startTimeStampTzShortCode = value;
                RaisePropertyChanged(() => StartTimeStampTZShortCode);
            }
        }

        private string _startTimeStampUtcIsoDtStr;
        public string StartTimeStampUtcIsoDTStr
        {
            get { return _startTimeStampUtcIsoDtStr; }
            set
            {
                _startTimeStampUtcIsoDtStr = value;
                RaisePropertyChanged(() => StartTimeStampUtcIsoDTStr);
            }
        }

        /// <summary>
        /// Same layout as DepartTime, built from the start timestamp strings.
        /// </summary>
        public string StartTime
        {
            get
            {
                return $"{_startTimeStampIsoDtStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {_startTimeStampTzShortCode} {TalsaTix.Fleet.Core.Helpers.Utility.LastUpdated(_startTimeStampUtcIsoDtStr)}";
            }
        }


        private double _startLatitude;
        public double StartLatitude
        {
            get { return _startLatitude; }
            set
            {
                _startLatitude = value;
                RaisePropertyChanged(() => StartLatitude);
            }
        }

        private double _startLongitude;
        public double StartLongitude
        {
            get { return _startLongitude; }
            set
            {
                _startLongitude = value;
                RaisePropertyChanged(() => StartLongitude);
            }
        }

        /// <summary>
        /// Uses SetProperty rather than the assign-and-raise pattern, so in MvvmCross the change
        /// event fires only when the new value differs from the stored one.
        /// </summary>
        private double _startAltitude;

        public double StartAltitude
        {
            get { return _startAltitude; }
            set { SetProperty(ref _startAltitude, value); }
        }

        private string _startLocation;

        public string StartLocation
        {
            get { return _startLocation; }
            set
            {
                _startLocation = value;
                RaisePropertyChanged(() => StartLocation);
            }
        }

        private string _startReverseGeo;
        public string StartReverseGeo
        {
            get { return _startReverseGeo; }
            set
            {
                _startReverseGeo = value;
                RaisePropertyChanged(() => StartReverseGeo);
            }
        }



        /// <summary>
        /// With no location the reverse-geo text is used alone; otherwise the two are joined by a
        /// space. For example, "Depot" and "Main St" give "Depot Main St", and "Depot" with a null
        /// reverse geo gives "Depot ". If both are null or empty, the localized NoAddress text is
        /// returned instead of an empty string.
        /// </summary>
        public string StartAddress
        {
            get
            {
                var address = String.IsNullOrEmpty(_startLocation) ? _startReverseGeo : _startLocation + " " + _startReverseGeo;
                return !String.IsNullOrEmpty(address) ? address : LanguageResolver.NoAddress;
            }
        }

        /// <summary>
        /// These four aliases add no formatting of their own; changing the Depart* or Halt* getters
        /// changes them too.
        /// </summary>
        public string TripStartTime => DepartHour;
        public string TripStartTimeLabel => DepartTimeTzCode;
        public string TripEndTime => HaltHour;
        public string TripEndTimeLabel => HaltTimeTzCode;




        private bool _hasEndPosition;
        public bool HasEndPosition
        {
            get { return _hasEndPosition; }
            set
            {
                _hasEndPosition = value;
                RaisePropertyChanged(() => HasEndPosition);
            }
        }


        private string _endTimeStampIsoDtStr;

        public string EndTimeStampIsoDTStr
        {
            get { return _endTimeStampIsoDtStr; }
            set
            {
                _endTimeStampIsoDtStr = value;
                RaisePropertyChanged(() => EndTimeStampIsoDTStr);
            }
        }

        private string _endTimeStampTzShortCode;

        public string EndTimeStampTZShortCode
        {
            get { return _endTimeStampTzShortCode; }
            set
            {
                _endTimeStampTzShortCode = value;
                RaisePropertyChanged(() => EndTimeStampTZShortCode);
            }
        }

        private string _endTimeStampUtcIsoDtStr;
        public string EndTimeStampUtcIsoDTStr
        {
            get { return _endTimeStampUtcIsoDtStr; }
            set
            {
                _endTimeStampUtcIsoDtStr = value;
                RaisePropertyChanged(() => EndTimeStampUtcIsoDTStr);
            }
        }

        /// <summary>
        /// Same layout as DepartTime, built from the end timestamp strings.
        /// </summary>
        public string EndTime
        {
            get
            {
                return $"{_endTimeStampIsoDtStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))} {_endTimeStampTzShortCode} {TalsaTix.Fleet.Core.Helpers.Utility.LastUpdated(_endTimeStampUtcIsoDtStr)}";
            }
        }


        private double _endLatitude;
        public double EndLatitude
        {
            get { return _endLatitude; }
            set
            {
                _endLatitude = value;
                RaisePropertyChanged(() => EndLatitude);
            }
        }

        private double _endLongitude;
        public double EndLongitude
        {
            get { return _endLongitude; }
            set
            {
                _endLongitude = value;
                RaisePropertyChanged(() => EndLongitude);
            }
        }

        /// <summary>
        /// Like StartAltitude, this raises a change event only when the value actually differs.
        /// </summary>
        private double _endAltitude;

        public double EndAltitude
        {
            get { return _endAltitude; }
            set { SetProperty(ref _endAltitude, value); }
        }

        private string _endLocation;

        public string EndLocation
        {
            get { return _endLocation; }
            set
            {
                _endLocation = value;
                RaisePropertyChanged(() => EndLocation);
            }
        }

        private string _endReverseGeo;
        public string EndReverseGeo
        {
            get { return _endReverseGeo; }
            set
            {
                _endReverseGeo = value;
                RaisePropertyChanged(() => EndReverseGeo);
            }
        }


        /// <summary>
        /// Mirrors StartAddress for the end location, including the NoAddress fallback when both
        /// parts are empty.
        /// </summary>
        public string EndAddress
        {
            get
            {
                var address = String.IsNullOrEmpty(_endLocation) ? _endReverseGeo : _endLocation + " " + _endReverseGeo;
                return !String.IsNullOrEmpty(address) ? address : LanguageResolver.NoAddress;
            }
        }

        private string _imageUrl;
        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        private string _movementStatus;

        public string MovementStatus
        {
            get { return _movementStatus; }

            set
            {
                _movementStatus = value;
                RaisePropertyChanged(() => MovementStatus);
            }
        }



        /// <summary>
        /// True only for a positive count. Zero or a negative count means no events.
        /// </summary>
        public bool HasEvents => NumberOfEvents > 0;

        #endregion
        #region Show Sub Trip Events
        /// <summary>
        /// Each command is created on the first read of its property and cached in a field, so
        /// bindings that read the property repeatedly get the same instance.
        /// </summary>
        private MvxAsyncCommand _showEventsCommand;
        public IMvxAsyncCommand ShowEventsCommand => _showEventsCommand ?? (_showEventsCommand = new MvxAsyncCommand(DoShowEventsAsync));
        /// <summary>
        /// Passes IsSubtrip true and the instance itself as SelectedTrip to TripEventsViewModel.
        /// Unlike the map commands, it sets no MapContentType or MapTripOption, and it calls
        /// Navigate directly instead of NavigateForMap.
        /// </summary>
        private async Task DoShowEventsAsync()
        {
            var mapParameter = new MapParameter
            {
                IsDriver = IsDriver,
                IsSubtrip = true,
                TripId = TripId,
                SubTripId = SubTripId,
                ImageUrl = ImageUrl,
                Description = Description,
                Name = Name,
                AssociatedName = Name,
                MovementStatus = MovementStatus,
                FavouriteId = FavouriteId,
                SelectedTrip = this
            };



            // Nothing follows the await, so ConfigureAwait(false) affects only where the returned
            // task completes, not any code in this method.
            await NavigationService.Navigate<TripEventsViewModel, MapParameter>(mapParameter).ConfigureAwait(false);
        }
        #endregion
        #region Show Sub Trip Details

        private IMvxAsyncCommand _showDetailsCommand;
        public IMvxAsyncCommand ShowDetailsCommand => _showDetailsCommand ?? (_showDetailsCommand = new MvxAsyncCommand(DoShowDetailsAsync));
        /// <summary>
        /// Asks for the path map with MapTripOption.Details and uses Description as AssociatedName.
        /// HasEvents and MovementStatus are copied at the moment the command runs, so later changes
        /// do not reach the opened map.
        /// </summary>
        private async Task DoShowDetailsAsync()
        {

            MapParameter p = new MapParameter()
            {
                FavouriteId = this.FavouriteId,
                IsDriver = this.IsDriver,
                TripId = this._tripId,
                SubTripId = this._subTripId,
                SelectedTrip = this,
                MapContentType = MapContentType.Path,
                MapTripOption = MapTripOption.Details,
                AssociatedName = Description,
                HasEvents = HasEvents,
                MovementStatus = MovementStatus
            };

            // Hands the view model's Messenger and the app configuration to NavigateForMap along
            // with the parameter. The trailing true is passed through unchanged.
            await NavigationService.NavigateForMap(Messenger, _appConfigService, p, true).ConfigureAwait(false);
        }
        #endregion
        #region Display Sub Trip Start On Map
        private IMvxAsyncCommand _showStartCommand;
        public IMvxAsyncCommand ShowStartCommand => _showStartCommand ?? (_showStartCommand = new MvxAsyncCommand(DoShowStartAsync));
        /// <summary>
        /// Builds the same parameter as the details command except that MapTripOption is Start and
        /// MovementStatus is left unset.
        /// </summary>
        private async Task DoShowStartAsync()
        {

            var p = new MapParameter()
            {
                FavouriteId = this.FavouriteId,
                IsDriver = this.IsDriver,
                TripId = this._tripId,
                SubTripId = this._subTripId,
                SelectedTrip = this,
                MapContentType = MapContentType.Path,
                MapTripOption = MapTripOption.Start,
                HasEvents = HasEvents,
                AssociatedName = Description
            };
            await NavigationService.NavigateForMap(Messenger, _appConfigService, p, true).ConfigureAwait(false);
        }


        #endregion

        #region  Display Sub Trip End On Map
        private IMvxAsyncCommand _showEndCommand;
        public IMvxAsyncCommand ShowEndCommand => _showEndCommand ?? (_showEndCommand = new MvxAsyncCommand(DoShowEndAsync));
        /// <summary>
        /// Builds the same parameter as the start command, with MapTripOption set to End.
        /// </summary>
        private async Task DoShowEndAsync()
        {

            MapParameter p = new MapParameter()
            {
                IsDriver = this.IsDriver,
                TripId = this._tripId,
                SubTripId = this._subTripId,
                SelectedTrip = this,
                MapContentType = MapContentType.Path,
                MapTripOption = MapTripOption.End,
                FavouriteId = this.FavouriteId,
                HasEvents = HasEvents,
                AssociatedName = Description

            };
            await NavigationService.NavigateForMap(Messenger, _appConfigService, p, true).ConfigureAwait(false);
        }

        #endregion



        /// <summary>
        /// Sets ExceedsTargetedFuel to true only when the asset loads, it has a non-empty target
        /// value, FuelConsumption is non-empty, and the parsed consumption is strictly greater than
        /// the parsed target. Every other path ends in false.
        /// </summary>
        public async Task SetExceedsTargetedFuel()
        {
            // The asset is loaded only while the cache is empty. A null result leaves the cache
            // empty, so the next call tries again. After a successful load, later changes to
            // AssetId are not picked up.
            if (asset == null)
            {
                asset = await this._assetManager.LoadAsset(AssetId);
            }
            if (asset != null)
            {
                // For example, "8.2" against a target of "7.5" gives true, while "7.5" against
                // "7.5" gives false. double.Parse uses the current culture, and non-numeric text
                // throws a FormatException that faults the returned task before
                // ExceedsTargetedFuel is assigned.
                if (asset.TargetFuelConsumption != null && !string.IsNullOrEmpty(asset.TargetFuelConsumption.Value) &&
                !string.IsNullOrEmpty(_fuelConsumption) && double.Parse(_fuelConsumption) > double.Parse(asset.TargetFuelConsumption.Value))
                {
                    ExceedsTargetedFuel = true;
                }
                else
                {
                    ExceedsTargetedFuel = false;
                }
            }
            else
            {
                // If no asset could be loaded for AssetId, the sub-trip is reported as within
                // target.
                ExceedsTargetedFuel = false;
            }
        }
        /// <summary>
        /// This per-instance cache of the loaded asset is read and written only by
        /// SetExceedsTargetedFuel.
        /// </summary>
        AssetEntity asset;



    }
}

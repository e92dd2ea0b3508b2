/*
 * Represents one vehicle trip for display and for navigation to map-related views. A caller fills
 * the trip values through the setters after construction; most setters raise a property-changed
 * notification for their own property only. Read-only display properties are computed on every
 * read. They join values with units, pick addresses, format times in the user's chosen language,
 * and add localized labels. Each command copies the current trip values into a MapParameter,
 * passes this instance as SelectedTrip, and navigates to the events, sub-trips, map or edit view.
 * SetExceedsTargetedFuel loads the trip's asset once, keeps it, and compares the trip's fuel
 * consumption with the asset's target.
 */
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;

namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// Serves as both a trip model and a trip data model. The caller must set properties before any
    /// binding reads the derived values, because the derived getters read the backing fields
    /// directly.
    /// </summary>
    public class TripViewModel : BaseViewModel, ITripModel, ITripDataModel
    {
        /// <summary>
        /// Used for two things: the lazy asset load in SetExceedsTargetedFuel and the favourite
        /// lookup in GetFavouriteAssetForTrip.
        /// </summary>
        private readonly IAssetManager _assetManager;
        /// <summary>
        /// Read only to pass into NavigateForMap and to check the platform type when sub-trips are
        /// shown.
        /// </summary>
        private readonly IApplicationConfiguration _appConfigService;
        /// <summary>
        /// Passed into the time-formatting extension calls of the start and end time getters on
        /// every read.
        /// </summary>
        private readonly ITimeFormatUtil _timeFormatUtil;
        /// <summary>
        /// LanguageToUse is looked up on every time getter read, so a change of language shows up
        /// the next time a binding re-reads the property.
        /// </summary>
        private readonly IUserSettings _userSettings;
        /// <summary>
        /// Copied into every MapParameter the commands build. Its property setter raises no
        /// notification.
        /// </summary>
        private long _favouriteId;
        private long _tripId;
        private long _assetId;
        private long _driverId;

        private string _name;
        private string _description;
        private string _associatedName;
        private string _associatedDescription;
        private string _duration;

        /// <summary>
        /// The local ISO string and the short zone code are what the StartTime, TripStartTime and
        /// TripStartTimeLabel getters format. The UTC string is only stored and exposed.
        /// </summary>
        private bool _hasStartPosition;
        private string _startTimeIsoDtStr;
        private string _startTimeTzShortCode;
        private string _startTimeUtcIsoDtStr;

        private bool _hasEndPosition;
        private string _endTimeIsoDtStr;
        private string _endTimeTzShortCode;
        private string _endTimeUtcIsoDtStr;

        private string _distance;
        private string _distanceUnit;

        private string _maxSpeed;
        private string _maxSpeedUnit;

        private string _odometer;
        private string _odometerUnit;

        private string _fuelConsumption;
        private string _fuelConsumptionUnit;
        private bool _exceedsTargetedFuel;

        private int _numberOfEvents;
        private int _numberOfSubTrips;

        /// <summary>
        /// Trip-start timestamp and coordinates. They are kept apart from the start time fields
        /// above and are only stored and exposed here.
        /// </summary>
        private string _startTimeStampIsoDtStr;
        private string _startTimeStampTzShortCode;
        private string _startTimeStampUtcIsoDtStr;
        private double _startLatitude;
        private double _startLongitude;
        private double _startAltitude;
        private string _startLocation;
        private string _startReverseGeo;

        private string _endTimeStampIsoDtStr;
        private string _endTimeStampTzShortCode;
        private string _endTimeStampUtcIsoDtStr;
        private double _endLatitude;
        private double _endLongitude;
        private double _endAltitude;
        private string _endLocation;
        private string _endReverseGeo;
        private string _imageUrl;
        private string _movementStatus;
        private TripClassificationEntity _classification;
        private string _comments;

        /// <summary>
        /// Only stores the injected services. No trip data is set here, so every field keeps its
        /// default (null, 0 or false) until the caller assigns it.
        /// </summary>
        public TripViewModel(IAssetManager assetManager,
                                        IApplicationConfiguration appConfigService,
                                        ITimeFormatUtil timeFormatUtil,
                                        IUserSettings userSettings,
            IMvxLogProvider logProvider,
                                        IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _appConfigService = appConfigService;
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;
        }

        public MapViewModel ParentMapViewModel { get; set; }

        public TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers.ModelZonedDateTime StartDate { get; set; }
        public long FavouriteId { get => _favouriteId; set => _favouriteId = value; }
        public long TripId
        {
            get
            {
                return _tripId;
            }
            set
            {
                _tripId = value;
                RaisePropertyChanged(() => TripId);
            }
        }
        public long AssetId
        {
            get
            {
                return _assetId;
            }
            set
            {
                _assetId = value;
                RaisePropertyChanged(() => AssetId);
            }
        }
        public long DriverId
        {
            get
            {
                return _driverId;
            }
            set
            {
                _driverId = value;
                RaisePropertyChanged(() => DriverId);
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Plain storage with no notification. ShowEventsCommand sends it as the Description, and
        /// ShowSubTripsCommand combines it with AssociatedDescription.
        /// </summary>
        public string AssociatedName { get => _associatedName; set => _associatedName = value; }

        public string AssociatedDescription { get => _associatedDescription; set => _associatedDescription = value; }

        public string Duration
        {
            get
            {
                return _duration;
            }
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        /// <summary>
        /// Read by CanShowDetails. Setting it notifies only HasStartPosition, not CanShowDetails.
        /// </summary>
        public bool HasStartPosition
        {
            get
            {
                return _hasStartPosition;
            }
            set
            {
                _hasStartPosition = value;
                RaisePropertyChanged(() => HasStartPosition);
            }
        }
        /// <summary>
        /// These three setters raise no notification, so views bound to StartTime or TripStartTime
        /// see new values only when they re-read them.
        /// </summary>
        public string StartTimeIsoDTStr { get => _startTimeIsoDtStr; set => _startTimeIsoDtStr = value; }
        public string StartTimeTZShortCode { get => _startTimeTzShortCode; set => _startTimeTzShortCode = value; }
        public string StartTimeUtcIsoDTStr { get => _startTimeUtcIsoDtStr; set => _startTimeUtcIsoDtStr = value; }
        /// <summary>
        /// Formats the local ISO start string in the culture named by the user's language setting
        /// and appends a space and the zone code. A null zone code concatenates as empty, leaving a
        /// trailing space. An unknown or null culture name makes CultureInfo.GetCultureInfo throw.
        /// </summary>
        public string StartTime
        {
            get { return _startTimeIsoDtStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + _startTimeTzShortCode; }
        }

        public string TripStartTime
        {
            get
            {
                // Same culture lookup as StartTime, but uses the trip-time format and adds no zone
                // code.
                return _startTimeIsoDtStr.ToTripTimeString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));
            }
        }

        public string TripStartTimeLabel
        {
            get
            {
                // The formatted label is upper-cased before the zone code is appended. The
                // parameterless ToUpper uses the current thread culture, not the user's language
                // culture.
                return $"{_startTimeIsoDtStr.ToTripTimeLabelString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)).ToUpper()} {_startTimeTzShortCode}";
            }
        }

        public bool HasEndPosition
        {
            get
            {
                return _hasEndPosition;
            }
            set
            {
                _hasEndPosition = value;
                RaisePropertyChanged(() => HasEndPosition);
            }
        }
        /// <summary>
        /// Like the start counterparts, these setters raise no notification for EndTime,
        /// TripEndTime or TripEndTimeLabel.
        /// </summary>
        public string EndTimeIsoDTStr { get => _endTimeIsoDtStr; set => _endTimeIsoDtStr = value; }
        public string EndTimeTZShortCode { get => _endTimeTzShortCode; set => _endTimeTzShortCode = value; }
        public string EndTimeUtcIsoDTStr { get => _endTimeUtcIsoDtStr; set => _endTimeUtcIsoDtStr = value; }
        public string EndTime
        {
            // Mirrors StartTime for the end of the trip: a culture-formatted date, a space, then
            // the end zone code.
            get { return _endTimeIsoDtStr.ToCultureDateString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)) + " " + _endTimeTzShortCode; }
        }

        public string TripEndTime
        {
            get
            {
                return _endTimeIsoDtStr.ToTripTimeString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));
            }
        }

        public string TripEndTimeLabel
        {
            get
            {
                // Upper-cases the formatted end label with the current thread culture, then
                // appends the end zone code.
                return $"{_endTimeIsoDtStr.ToTripTimeLabelString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)).ToUpper()} {_endTimeTzShortCode}";
            }
        }

        public string Distance
        {
            get
            {
                return _distance;
            }
            set
            {
                _distance = value;
                RaisePropertyChanged(() => Distance);
            }
        }

        public string DistanceUnit
        {
            get
            {
                return _distanceUnit;
            }
            set
            {
                _distanceUnit = value;
                RaisePropertyChanged(() => DistanceUnit);
            }
        }

        /// <summary>
        /// Returns an empty string when the distance is null or empty. Otherwise it returns value,
        /// space, unit: distance "12.5" with unit "km" gives "12.5 km", and a null unit gives "12.5
        /// ". Setting Distance or DistanceUnit does not notify this property.
        /// </summary>
        public string DisplayDistance
        {
            get
            {
                if (!string.IsNullOrEmpty(_distance))
                {
                    return _distance + " " + _distanceUnit;
                }
                return string.Empty;
            }
        }

        public string MaxSpeed
        {
            get
            {
                return _maxSpeed;
            }
            set
            {
                _maxSpeed = value;
                RaisePropertyChanged(() => MaxSpeed);
            }
        }

        public string MaxSpeedUnit
        {
            get
            {
                return _maxSpeedUnit;
            }
            set
            {
                _maxSpeedUnit = value;
                RaisePropertyChanged(() => MaxSpeedUnit);
            }
        }

        /// <summary>
        /// Same rule as DisplayDistance: maximum speed "88" with unit "km/h" gives "88 km/h", and
        /// an empty speed gives an empty string whatever the unit is.
        /// </summary>
        public string DisplayMaxSpeed
        {
            get
            {
                if (!string.IsNullOrEmpty(_maxSpeed))
                {
                    return _maxSpeed + " " + _maxSpeedUnit;
                }
                return string.Empty;
            }
        }

        public string Odometer
        {
            get
            {
                return _odometer;
            }
            set
            {
                _odometer = value;
                RaisePropertyChanged(() => Odometer);
            }
        }

        public string OdometerUnit
        {
            get
            {
                return _odometerUnit;
            }
            set
            {
                _odometerUnit = value;
                RaisePropertyChanged(() => OdometerUnit);
            }
        }

        /// <summary>
        /// Empty when the odometer string is null or empty. Otherwise it joins the reading and its
        /// unit with a single space.
        /// </summary>
        public string DisplayOdometer
        {
            get
            {
                if (!string.IsNullOrEmpty(_odometer))
                {
                    return _odometer + " " + _odometerUnit;
                }
                return string.Empty;
            }
        }

        public string FuelConsumption
        {
            get
            {
                return _fuelConsumption;
            }
            set
            {
                _fuelConsumption = value;
                RaisePropertyChanged(() => FuelConsumption);
            }
        }

        public string FuelConsumptionUnit
        {
            get
            {
                return _fuelConsumptionUnit;
            }
            set
            {
                _fuelConsumptionUnit = value;
                RaisePropertyChanged(() => FuelConsumptionUnit);
            }
        }

        /// <summary>
        /// Joins consumption and unit with a space, or returns empty when the consumption is null
        /// or empty.
        /// </summary>
        public string DisplayFuelConsumption
        {
            get
            {
                if (!string.IsNullOrEmpty(_fuelConsumption))
                    return _fuelConsumption + " " + _fuelConsumptionUnit;
                return string.Empty;
            }
        }

        /// <summary>
        /// True exactly when the fuel consumption string is null or empty. Once a value is present,
        /// DisplayFuelConsumption always contains at least the value and a space, even when the
        /// unit is empty.
        /// </summary>
        public bool HideFuelConsumption
        {
            get
            {
                return string.IsNullOrEmpty(DisplayFuelConsumption);
            }
        }

        /// <summary>
        /// Set by SetExceedsTargetedFuel, which resets it to false before any comparison.
        /// </summary>
        public bool ExceedsTargetedFuel
        {
            get
            {
                return _exceedsTargetedFuel;
            }
            set
            {
                _exceedsTargetedFuel = value;
                RaisePropertyChanged(() => ExceedsTargetedFuel);
            }
        }

        public int NumberOfEvents
        {
            get
            {
                return _numberOfEvents;
            }
            set
            {
                _numberOfEvents = value;
                RaisePropertyChanged(() => NumberOfEvents);
            }
        }

        /// <summary>
        /// Always includes the count, so zero events shows as "0" followed by the localized events
        /// label. Setting NumberOfEvents does not notify this property.
        /// </summary>
        public string DisplayNumberOfEvents
        {
            get
            {
                return NumberOfEvents + " " + LanguageResolver.NumberEvents;
            }
        }

        public int NumberOfSubTrips
        {
            get
            {
                return _numberOfSubTrips;
            }
            set
            {
                _numberOfSubTrips = value;
                RaisePropertyChanged(() => NumberOfSubTrips);
            }
        }

        /// <summary>
        /// Same pattern as DisplayNumberOfEvents, using the localized trips label.
        /// </summary>
        public string DisplayNumberOfSubtrips
        {
            get
            {
                return NumberOfSubTrips + " " + LanguageResolver.NumberTrips;
            }
        }

        /// <summary>
        /// True only for a positive count, so zero or a negative value hides sub-trips.
        /// </summary>
        public bool hasSubTrips
        {
            get
            {
                return NumberOfSubTrips > 0;
            }
        }

        public string StartTimeStampIsoDTStr { get => _startTimeStampIsoDtStr; set => _startTimeStampIsoDtStr = value; }
        public string StartTimeStampTZShortCode { get => _startTimeStampTzShortCode; set => _startTimeStampTzShortCode = value; }
        public string StartTimeStampUtcIsoDTStr { get => _startTimeStampUtcIsoDtStr; set => _startTimeStampUtcIsoDtStr = value; }
        public double StartLatitude
        {
            get
            {
                return _startLatitude;
            }
            set
            {
                _startLatitude = value;
                RaisePropertyChanged(() => StartLatitude);
            }
        }
        public double StartLongitude
        {
            get
            {
                return _startLongitude;
            }
            set
            {
                _startLongitude = value;
                RaisePropertyChanged(() => StartLongitude);
            }
        }
        /// <summary>
        /// Unlike most setters here, SetProperty raises the notification only when the new altitude
        /// differs from the stored one.
        /// </summary>
        public double StartAltitude
        {
            get
            {
                return _startAltitude;
            }
            set
            {
                SetProperty(ref _startAltitude, value);
            }
        }
        public string StartLocation
        {
            get
            {
                return _startLocation;
            }
            set
            {
                _startLocation = value;
                RaisePropertyChanged(() => StartLocation);
            }
        }

        public string StartReverseGeo
        {
            get
            {
                return _startReverseGeo;
            }
            set
            {
                _startReverseGeo = value;
                RaisePropertyChanged(() => StartReverseGeo);
            }
        }

        /// <summary>
        /// In light mode (SharedContext.IsLight), the named location wins and reverse geocoding is
        /// the fallback. Otherwise the location and the reverse-geocoded address are shown on two
        /// lines: "Depot" and "1 Main St" give "Depot\n1 Main St". A blank or whitespace-only
        /// location falls back to the reverse geocode alone. The localized no-address text is
        /// returned only when the chosen result is blank.
        /// </summary>
        public string StartAddress
        {
            get
            {
                string address = string.Empty;
                if (SharedContext.IsLight)
                {
                    address = string.IsNullOrWhiteSpace(_startLocation) ? _startReverseGeo : _startLocation;
                }
                else
                {
                    // When the location is set but the reverse geocode is null, the result is
                    // "Depot\n". That is not blank, so it is returned as is.
                    address = string.IsNullOrWhiteSpace(_startLocation) ? _startReverseGeo : $"{_startLocation}\n{_startReverseGeo}";
                }

                if (string.IsNullOrWhiteSpace(address))
                    return LanguageResolver.NoAddress;
                return address;
            }
        }

        /// <summary>
        /// Used where the address sits on one line: "Depot" and "1 Main St" give "Depot (1 Main
        /// St)". Outside light mode the checks are IsNullOrEmpty. A whitespace-only location
        /// therefore produces "   (1 Main St)", and a whitespace-only result is returned instead of
        /// the no-address text.
        /// </summary>
        public string StartAddressForTrip
        {
            get
            {
                string address = string.Empty;
                if (SharedContext.IsLight)
                {
                    address = string.IsNullOrWhiteSpace(_startLocation) ? _startReverseGeo : _startLocation;
                }
                else
                {
                    address = string.IsNullOrEmpty(_startLocation) ? _startReverseGeo : $"{_startLocation} ({_startReverseGeo})";
                }

                if (string.IsNullOrEmpty(address))
                    return LanguageResolver.NoAddress;
                return address;
            }
        }

        public string EndTimeStampIsoDTStr { get => _endTimeStampIsoDtStr; set => _endTimeStampIsoDtStr = value; }
        public string EndTimeStampTZShortCode { get => _endTimeStampTzShortCode; set => _endTimeStampTzShortCode = value; }
        public string EndTimeStampUtcIsoDTStr { get => _endTimeStampUtcIsoDtStr; set => _endTimeStampUtcIsoDtStr = value; }
        public double EndLatitude
        {
            get
            {
                return _endLatitude;
            }
            set
            {
                _endLatitude = value;
                RaisePropertyChanged(() => EndLatitude);
            }
        }
        public double EndLongitude
        {
            get
            {
                return _endLongitude;
            }
            set
            {
                _endLongitude = value;
                RaisePropertyChanged(() => EndLongitude);
            }
        }
        /// <summary>
        /// SetProperty notifies only when the altitude value actually changes.
        /// </summary>
        public double EndAltitude
        {
            get
            {
                return _endAltitude;
            }
            set
            {
                SetProperty(ref _endAltitude, value);
            }
        }
        public string EndLocation
        {
            get
            {
                return _endLocation;
            }
            set
            {
                _endLocation = value;
                RaisePropertyChanged(() => EndLocation);
            }
        }
        public string EndReverseGeo
        {
            get
            {
                return _endReverseGeo;
            }
            set
            {
                _endReverseGeo = value;
                RaisePropertyChanged(() => EndReverseGeo);
            }
        }

        /// <summary>
        /// Same selection as StartAddress, applied to the end fields. Outside light mode "Yard" and
        /// "2 High St" give "Yard\n2 High St", and a blank outcome becomes the localized no-address
        /// text.
        /// </summary>
        public string EndAddress
        {
            get
            {
                string address = string.Empty;
                if (SharedContext.IsLight)
                {
                    address = string.IsNullOrWhiteSpace(_endLocation) ? _endReverseGeo : _endLocation;
                }
                else
                {
                    address = string.IsNullOrWhiteSpace(_endLocation) ? _endReverseGeo : $"{_endLocation}\n{_endReverseGeo}";
                }

                if (string.IsNullOrWhiteSpace(address))
                    return LanguageResolver.NoAddress;
                return address;
            }
        }

        /// <summary>
        /// One-line end address: "Yard" and "2 High St" give "Yard (2 High St)". All checks here
        /// use IsNullOrWhiteSpace, so a whitespace-only location falls back to the reverse geocode,
        /// and a blank outcome becomes the no-address text.
        /// </summary>
        public string EndAddressForTrip
        {
            get
            {
                string address = string.Empty;
                if (SharedContext.IsLight)
                {
                    address = string.IsNullOrWhiteSpace(_endLocation) ? _endReverseGeo : _endLocation;
                }
                else
                {
                    address = string.IsNullOrWhiteSpace(_endLocation) ? _endReverseGeo : $"{_endLocation} ({_endReverseGeo})";
                }

                if (string.IsNullOrWhiteSpace(address))
                    return LanguageResolver.NoAddress;
                return address;
            }
        }

        /// <summary>
        /// Copied into the MapParameter of every navigation command.
        /// </summary>
        public bool IsDriver { get; set; }

        public string ImageUrl
        {
            get
            {
                return _imageUrl;
            }
            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
            }
        }

        public string MovementStatus
        {
            get
            {
                return _movementStatus;
            }
            set
            {
                _movementStatus = value;
                RaisePropertyChanged(() => MovementStatus);
            }
        }

        /// <summary>
        /// True only for a positive event count. It is passed as HasEvents to the map and edit
        /// navigations.
        /// </summary>
        public bool HasEvents
        {
            get
            {
                return NumberOfEvents > 0;
            }
        }

        /// <summary>
        /// Details need both endpoints and a non-empty Distance string. The check is on the text
        /// only, so a distance of "0" still allows details.
        /// </summary>
        public bool CanShowDetails
        {
            get
            {
                return HasStartPosition && HasEndPosition && !string.IsNullOrEmpty(Distance);
            }
        }

        public TripClassificationEntity Classification
        {
            get { return _classification; }
            set
            {
                _classification = value;
                RaisePropertyChanged(() => Classification);
            }
        }

        public string Comments
        {
            get { return _comments; }
            set
            {
                _comments = value;
                RaisePropertyChanged(() => Comments);
            }
        }

        public string FavouriteIcon { get; set; }
        public string FavouriteIconColour { get; set; }

        /// <summary>
        /// Created on first read and cached, so every binding gets the same command instance.
        /// </summary>
        IMvxAsyncCommand _showEventsCommand;
        public IMvxAsyncCommand ShowEventsCommand
        {
            get
            {
                return _showEventsCommand ?? (_showEventsCommand = new MvxAsyncCommand(DoShowEventsAsync));
            }
        }

        /// <summary>
        /// Opens the trip events view. Description and AssociatedName both carry AssociatedName,
        /// and IsSubtrip is false. This view model is passed along as SelectedTrip.
        /// </summary>
        async Task DoShowEventsAsync()
        {
            var parameter = new MapParameter
            {
                IsDriver = IsDriver,
                Name = Name,
                Description = AssociatedName,
                FavouriteId = FavouriteId,
                IsSubtrip = false,
                TripId = TripId,
                SelectedTrip = this,
                ImageUrl = ImageUrl,
                MovementStatus = MovementStatus,
                AssociatedName = AssociatedName,
            };

            await NavigationService.Navigate<TripEventsViewModel, MapParameter>(parameter)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Created lazily on first read and reused afterwards.
        /// </summary>
        MvxCommand _showSubTripsCommand;
        public ICommand ShowSubTripsCommand
        {
            get
            {
                _showSubTripsCommand = _showSubTripsCommand ?? new MvxCommand(DoShowSubTrips);
                return _showSubTripsCommand;
            }
        }

        /// <summary>
        /// Sends the description as AssociatedName and AssociatedDescription joined by a space, so
        /// "Van 12" and "North route" give "Van 12 North route".
        /// </summary>
        void DoShowSubTrips()
        {
            var parameter = new MapParameter
            {
                Name = Name,
                Description = AssociatedName + " " + AssociatedDescription,
                FavouriteId = FavouriteId,
                IsDriver = IsDriver,
                IsSubtrip = false,
                TripId = TripId,
                ImageUrl = ImageUrl,
                MovementStatus = MovementStatus,
                SelectedTrip = this,
            };

            // The navigation task is not awaited. The method continues as soon as the call
            // returns, so the refresh message below can be published before navigation finishes.
            NavigationService.Navigate<SubTripsViewModel, MapParameter>(parameter);

            // Only the mobile platform type gets a MapRefreshMessage carrying the same parameter.
            if (_appConfigService.GetPlatformType() == PlatformType.Mobile)
                Messenger.Publish(new MapRefreshMessage(parameter));
        }

        IMvxAsyncCommand _showDetailsCommand;
        /// <summary>
        /// Show trip details in map
        /// </summary>
        public IMvxAsyncCommand ShowDetailsCommand
        {
            get
            {
                return _showDetailsCommand ?? (_showDetailsCommand = new MvxAsyncCommand(DoShowDetailsAsync));
            }
        }
        /// <summary>
        /// Shows the whole trip as a line on the map through the NavigateForMap extension, which
        /// also receives the messenger and app configuration. The start and end commands build the
        /// same kind of parameter and differ only in MapTripOption.
        /// </summary>
        async Task DoShowDetailsAsync()
        {
            var parameter = new MapParameter
            {
                FavouriteId = FavouriteId,
                IsDriver = IsDriver,
                TripId = _tripId,
                SelectedTrip = this,
                MapContentType = MapContentType.Trips,
                MapTripOption = MapTripOption.Line,
                HasEvents = HasEvents
            };

            await NavigationService.NavigateForMap(Messenger, _appConfigService, parameter, true)
                .ConfigureAwait(false);

        }

        IMvxAsyncCommand _showStartCommand;
        /// <summary>
        /// Show trip start location in map
        /// </summary>
        public IMvxAsyncCommand ShowStartCommand
        {
            get
            {
                return _showStartCommand ?? (_showStartCommand = new MvxAsyncCommand(DoShowStartAsync));
            }
        }
        /// <summary>
        /// Same navigation as the details command, with the map focused on the trip start.
        /// </summary>
        async Task DoShowStartAsync()
        {
            var parameter = new MapParameter
            {
                FavouriteId = FavouriteId,
                TripId = _tripId,
                SelectedTrip = this,
                MapContentType = MapContentType.Trips,
                MapTripOption = MapTripOption.Start,
                HasEvents = HasEvents,
                IsDriver = IsDriver
            };

            await NavigationService.NavigateForMap(Messenger, _appConfigService, parameter, true)
                .ConfigureAwait(false);

        }

        IMvxAsyncCommand _showEndCommand;
        /// <summary>
        /// Show trip end locationn in map
        /// </summary>
        public IMvxAsyncCommand ShowEndCommand
        {
            get
            {
                return _showEndCommand ?? (_showEndCommand = new MvxAsyncCommand(DoShowEndAsync));
            }
        }
        /// <summary>
        /// Same navigation as the details command, with the map focused on the trip end.
        /// </summary>
        async Task DoShowEndAsync()
        {

            var parameter = new MapParameter
            {
                FavouriteId = FavouriteId,
                IsDriver = IsDriver,
                TripId = _tripId,
                SelectedTrip = this,
                MapContentType = MapContentType.Trips,
                MapTripOption = MapTripOption.End,
                HasEvents = HasEvents,
            };

            await NavigationService.NavigateForMap(Messenger, _appConfigService, parameter, true)
                .ConfigureAwait(false);

        }

        /// <summary>
        /// Set by the caller. SetProperty notifies only when the value changes.
        /// </summary>
        bool _hasReadPermission;
        public bool HasReadPermission
        {
            get
            {
                return _hasReadPermission;
            }
            set
            {
                SetProperty(ref _hasReadPermission, value);
            }
        }

        /// <summary>
        /// Checked by the edit command each time it runs, so permission can change after the
        /// command is first created.
        /// </summary>
        bool _hasEditPermission;
        public bool HasEditPermission
        {
            get
            {
                return _hasEditPermission;
            }
            set
            {
                SetProperty(ref _hasEditPermission, value);
            }
        }

        MvxAsyncCommand _editTripCommand;
        public ICommand EditTripCommand
        {
            get
            {
                _editTripCommand = _editTripCommand ?? (_editTripCommand = new MvxAsyncCommand(DoShowEditTripAsync));
                return _editTripCommand;

            }
        }
        /// <summary>
        /// Without edit permission the command finishes without doing anything. With permission it
        /// opens the edit view, sending the EditTrip content type and the line option.
        /// </summary>
        async Task DoShowEditTripAsync()
        {
            if (HasEditPermission)
            {
                var parameter = new MapParameter
                {
                    FavouriteId = FavouriteId,
                    IsDriver = IsDriver,
                    TripId = _tripId,
                    SelectedTrip = this,
                    MapContentType = MapContentType.EditTrip,
                    MapTripOption = MapTripOption.Line,
                    HasEvents = HasEvents

                };

                await NavigationService.Navigate<EditTripViewModel, MapParameter>(parameter)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Filled on the first call to SetExceedsTargetedFuel that loads an asset. A null load
        /// result is not stored, so the load is tried again on the next call. The loaded asset
        /// stays for the life of this instance, even if AssetId is changed later.
        /// </summary>
        private AssetEntity asset;
        /// <summary>
        /// Starts from false, so any missing piece (no asset, no target, empty consumption) leaves
        /// the flag false. For example, consumption "9.8" with target "8.5" sets it true, while
        /// equal values leave it false.
        /// </summary>
        public async Task SetExceedsTargetedFuel()
        {
            ExceedsTargetedFuel = false;

            if (asset == null)
            {
                // Awaits the asset manager using the current AssetId. This is the only
                // asynchronous step in the method.
                asset = await _assetManager.LoadAsset(this.AssetId);
            }

            if (asset != null && asset.TargetFuelConsumption != null && !string.IsNullOrEmpty((asset.TargetFuelConsumption).Value) && !string.IsNullOrEmpty(_fuelConsumption))
            {
                // Both strings are parsed with double.Parse in the current culture, so the decimal
                // separator must match that culture. A non-numeric value throws FormatException,
                // which surfaces to whoever awaits this method.
                if (double.Parse(_fuelConsumption) > double.Parse((asset.TargetFuelConsumption).Value))
                    ExceedsTargetedFuel = true;

            }
        }
        /// <summary>
        /// Looks up the favourite entry for this trip's asset on every call. Nothing is cached
        /// here, unlike the asset used for the fuel check.
        /// </summary>
        public FavouriteViewModel GetFavouriteAssetForTrip()
        {
            return _assetManager.LoadFavouriteAsset(AssetId);
        }
    }
}

/*
 * Shows one driver image together with its trip figures. Prepare stores a DriverImage parameter,
 * and Initialize copies its fields into notifying properties and prefixes a relative image path
 * with the current server host. Initialize then awaits SetExceedsTargetedFuel, which loads the
 * asset by AssetId and compares trip fuel with the asset's target. The derived display properties
 * (dates, times, "value unit" strings, addresses) are recomputed from the backing fields on every
 * read and raise no notifications of their own. Views therefore get correct values only by reading
 * them after Initialize has filled the fields.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using MvvmCross.ViewModels;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels
{
    public class DriverImageViewModel : BaseViewModel<DriverImage>
    {
        private readonly IAssetManager _assetManager;
        private readonly ITimeFormatUtil _timeFormatUtil;
        private readonly IUserSettings _userSettings;
        private long _assetId;
        private long _driverId;
        private bool _isDriver;
        private string _name;
        private string _description;
        private string _associatedName;
        private string _associatedDescription;
        private string _startTimeIsoDtStr;
        private string _startTimeTzShortCode;
        private string _endTimeIsoDtStr;
        private string _endTimeTzShortCode;
        private string _distance;
        private string _distanceUnit;
        private string _duration;
        private string _maxSpeed;
        private string _maxSpeedUnit;
        private string _odometer;
        private string _odometerUnit;
        private string _fuelConsumption;
        private string _fuelConsumptionUnit;
        private bool _exceedsTargetedFuel;
        private string _startLocation;
        private string _startReverseGeo;
        private string _endLocation;
        private string _endReverseGeo;
        private string _driverImageUrl;
        private FavouriteEntity _tripAsset;

        public DriverImageViewModel(IAssetManager assetManager, ITimeFormatUtil timeFormatUtil, IUserSettings userSettings, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;
            this.NavbarTitle = LanguageResolver.DriverImage;
        }

        /// <summary>
        /// The app bar shows only a back button, since nothing on this screen can be edited.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return AppBarButtonViewModelExtensions.CreateBackButtonOnlyList(this);
        }

        /// <summary>
        /// Asset loaded on demand by SetExceedsTargetedFuel and kept for later calls; it stays null
        /// while loading returns nothing.
        /// </summary>
        private AssetEntity asset;

        public override async Task Initialize()
        {
            // CurrentServer is read on every Initialize, even when the URL needs no prefix, so it
            // must be non-null here.
            var domainCheck = _userSettings.CurrentServer.FriendlyName;
            var navigationParameter = this.NavigationParameter;
            NavbarTitle = LanguageResolver.DriverImage;
            AssetId = navigationParameter.AssetId;
            DriverId = navigationParameter.DriverId;
            // A positive short id is appended in brackets, e.g. ShortDriverId 42 with Description
            // "X" gives Name "X (42)"; zero or a negative id adds nothing.
            var shortDriverIdStr = navigationParameter.ShortDriverId > 0 ? $" ({navigationParameter.ShortDriverId})" : string.Empty;
            // IsDriver is false unless assigned before Initialize. In that case Name is built from
            // the parameter's Description plus the short id, and Description takes the parameter's
            // Name, so the two swap roles compared with the driver case.
            Name = IsDriver ? navigationParameter.Name : $"{navigationParameter.Description}{shortDriverIdStr}";
            Description = IsDriver ? navigationParameter.Description : navigationParameter.Name;
            AssociatedName = navigationParameter.AssociatedName;
            AssociatedDescription = navigationParameter.AssociatedDescription;

            if (!string.IsNullOrEmpty(navigationParameter.DriverImageUrl) && !navigationParameter.DriverImageUrl.Contains(".com") && !navigationParameter.DriverImageUrl.Contains("://"))
            {
                navigationParameter.DriverImageUrl = "https://" + domainCheck + "/" + navigationParameter.DriverImageUrl;
            }
            DriverImageUrl = navigationParameter.DriverImageUrl;

            StartTimeIsoDTStr = navigationParameter.StartTimeIsoDTStr;
            StartTimeTZShortCode = navigationParameter.StartTimeTZShortCode;
            EndTimeIsoDTStr = navigationParameter.EndTimeIsoDTStr;
            EndTimeTZShortCode = navigationParameter.EndTimeTZShortCode;
            Distance = navigationParameter.Distance;
            DistanceUnit = navigationParameter.DistanceUnit;
            Duration = navigationParameter.Duration;
            MaxSpeed = navigationParameter.MaxSpeed;
            MaxSpeedUnit = navigationParameter.MaxSpeedUnit;
            Odometer = navigationParameter.Odometer;
            OdometerUnit = navigationParameter.OdometerUnit;
            FuelConsumption = navigationParameter.FuelConsumption;
            FuelConsumptionUnit = navigationParameter.FuelConsumptionUnit;
            StartLocation = navigationParameter.StartLocation;
            StartReverseGeo = navigationParameter.StartReverseGeo;
            EndLocation = navigationParameter.EndLocation;
            EndReverseGeo = navigationParameter.EndReverseGeo;

            // Must come after AssetId is assigned above, because the asset is loaded by that id.
            await SetExceedsTargetedFuel().ConfigureAwait(false);
        }

        public long AssetId
        {
            get => _assetId;
            set
            {
                _assetId = value;
                RaisePropertyChanged(() => AssetId);
            }
        }

        public long DriverId
        {
            get => _driverId;
            set
            {
                _driverId = value;
                RaisePropertyChanged(() => DriverId);
            }
        }

        public bool IsDriver
        {
            get => _isDriver;
            set
            {
                _isDriver = value;
                RaisePropertyChanged(() => IsDriver);
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        public string AssociatedName
        {
            get => _associatedName;
            set
            {
                _associatedName = value;
                RaisePropertyChanged(() => AssociatedName);
            }
        }

        public string AssociatedDescription
        {
            get => _associatedDescription;
            set
            {
                _associatedDescription = value;
                RaisePropertyChanged(() => AssociatedDescription);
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

        public string StartTimeTZShortCode
        {
            get => _startTimeTzShortCode;
            set
            {
                _startTimeTzShortCode = value;
                RaisePropertyChanged(() => StartTimeTZShortCode);
            }
        }

        /// <summary>
        /// Each date and time read looks up the culture from LanguageToUse again, so a language
        /// change shows up on the next read, but only once something raises a change for these
        /// properties.
        /// </summary>
        public string TripStartDate => _startTimeIsoDtStr.ToTripDateString(CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)).ToUpper();
        public string TripStartTime => _startTimeIsoDtStr.ToTripTimeString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));
        /// <summary>
        /// The time-zone short code is appended directly after the upper-cased label, with no
        /// separator.
        /// </summary>
        public string TripStartTimeLabel => (_startTimeIsoDtStr.ToTripTimeLabelString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))).ToUpper() + _startTimeTzShortCode;

        public string EndTimeIsoDTStr
        {
            get => _endTimeIsoDtStr;
            set
            {
                _endTimeIsoDtStr = value;
                RaisePropertyChanged(() => EndTimeIsoDTStr);
            }
        }

        public string EndTimeTZShortCode
        {
            get => _endTimeTzShortCode;
            set
            {
                _endTimeTzShortCode = value;
                RaisePropertyChanged(() => EndTimeTZShortCode);
            }
        }

        public string TripEndDate => _endTimeIsoDtStr.ToTripDateString(CultureInfo.GetCultureInfo(_userSettings.LanguageToUse)).ToUpper();
        public string TripEndTime => _endTimeIsoDtStr.ToTripTimeString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));
        public string TripEndTimeLabel => (_endTimeIsoDtStr.ToTripTimeLabelString(_timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse))).ToUpper() + _endTimeTzShortCode;

        public string Distance
        {
            get => _distance;
            set
            {
                _distance = value;
                RaisePropertyChanged(() => Distance);
            }
        }

        public string DistanceUnit
        {
            get => _distanceUnit;
            set
            {
                _distanceUnit = value;
                RaisePropertyChanged(() => DistanceUnit);
            }
        }

        /// <summary>
        /// E.g. "12.5" and "km" give "12.5 km". A null or empty distance gives an empty string
        /// whatever the unit is, while a null unit leaves "12.5 " with a trailing space. The speed,
        /// odometer and fuel versions below follow the same pattern.
        /// </summary>
        public string DisplayDistance => !string.IsNullOrEmpty(_distance) ? $"{_distance} {_distanceUnit}" : string.Empty;

        public string Duration
        {
            get => _duration;
            set
            {
                _duration = value;
                RaisePropertyChanged(() => Duration);
            }
        }

        public string MaxSpeed
        {
            get => _maxSpeed;
            set
            {
                _maxSpeed = value;
                RaisePropertyChanged(() => MaxSpeed);
            }
        }

        public string MaxSpeedUnit
        {
            get => _maxSpeedUnit;
            set
            {
                _maxSpeedUnit = value;
                RaisePropertyChanged(() => MaxSpeedUnit);
            }
        }

        public string DisplayMaxSpeed => !string.IsNullOrEmpty(_maxSpeed) ? $"{_maxSpeed} {_maxSpeedUnit}" : string.Empty;

        public string Odometer
        {
            get => _odometer;
            set
            {
                _odometer = value;
                RaisePropertyChanged(() => Odometer);
            }
        }

        public string OdometerUnit
        {
            get => _odometerUnit;
            set
            {
                _odometerUnit = value;
                RaisePropertyChanged(() => OdometerUnit);
            }
        }
        public string DisplayOdometer => !string.IsNullOrEmpty(_odometer) ? $"{_odometer} {_odometerUnit}" : string.Empty;

        public string FuelConsumption
        {
            get => _fuelConsumption;
            set
            {
                _fuelConsumption = value;
                RaisePropertyChanged(() => FuelConsumption);
            }
        }

        public string FuelConsumptionUnit
        {
            get => _fuelConsumptionUnit;
            set
            {
                _fuelConsumptionUnit = value;
                RaisePropertyChanged(() => FuelConsumptionUnit);
            }
        }

        public string DisplayFuelConsumption => !string.IsNullOrEmpty(_fuelConsumption) ? $"{_fuelConsumption} {_fuelConsumptionUnit}" : string.Empty;

        /// <summary>
        /// True exactly when the fuel consumption text is null or empty, because that is the only
        /// case in which DisplayFuelConsumption is empty.
        /// </summary>
        public bool HideFuelConsumption => string.IsNullOrEmpty(DisplayFuelConsumption);

        public bool ExceedsTargetedFuel
        {
            get => _exceedsTargetedFuel;
            set
            {
                _exceedsTargetedFuel = value;
                RaisePropertyChanged(() => ExceedsTargetedFuel);
            }
        }

        public string StartLocation
        {
            get => _startLocation;
            set
            {
                _startLocation = value;
                RaisePropertyChanged(() => StartLocation);
            }
        }

        public string StartReverseGeo
        {
            get => _startReverseGeo;
            set
            {
                _startReverseGeo = value;
                RaisePropertyChanged(() => StartReverseGeo);
            }
        }

        public string StartAddress
        {
            get
            {
                // Location "A" with reverse geo "B" gives "A B". An empty location gives just "B",
                // and both empty gives the localized no-address text. A location with a null
                // reverse geo gives "A " with a trailing space. EndAddress below works the same
                // way.
                var address = string.IsNullOrEmpty(_startLocation) ? _startReverseGeo : $"{_startLocation} {_startReverseGeo}";
                return !string.IsNullOrEmpty(address) ? address : LanguageResolver.NoAddress;
            }
        }

        public string EndLocation
        {
            get => _endLocation;
            set
            {
                _endLocation = value;
                RaisePropertyChanged(() => EndLocation);
            }
        }

        public string EndReverseGeo
        {
            get => _endReverseGeo;
            set
            {
                _endReverseGeo = value;
                RaisePropertyChanged(() => EndReverseGeo);
            }
        }

        public string EndAddress
        {
            get
            {
                var address = string.IsNullOrEmpty(_endLocation) ? _endReverseGeo : $"{_endLocation} {_endReverseGeo}";
                return !string.IsNullOrEmpty(address) ? address : LanguageResolver.NoAddress;
            }
        }

        public string DriverImageUrl
        {
            get => _driverImageUrl;
            set
            {
                _driverImageUrl = value;
                RaisePropertyChanged(() => DriverImageUrl);
            }
        }

        public FavouriteEntity TripAsset
        {
            get => _tripAsset;
            set
            {
                _tripAsset = value;
                RaisePropertyChanged(() => TripAsset);
            }
        }

        /// <summary>
        /// The asset is loaded only while the cached field is null, so later calls reuse it even if
        /// AssetId has changed since; a null load result is retried on the next call. Every path
        /// ends by assigning the flag, so it is re-raised on each call.
        /// </summary>
        public async Task SetExceedsTargetedFuel()
        {
            if(this.asset==null)
                this.asset = await this._assetManager.LoadAsset(this.AssetId);
            if (this.asset != null)
            {
                // Values are parsed with the invariant culture (dot as decimal separator); text
                // that cannot be parsed leaves the flag false.
                if (this.asset.TargetFuelConsumption != null && !string.IsNullOrEmpty(this.asset.TargetFuelConsumption.Value) && !string.IsNullOrEmpty(this._fuelConsumption)
                    && double.TryParse(this._fuelConsumption, NumberStyles.Float, CultureInfo.InvariantCulture, out var tripFuel)
                    && double.TryParse(this.asset.TargetFuelConsumption.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var targetFuel)
                    && tripFuel > targetFuel)
                {
                    // True only when both values parse and trip fuel is strictly greater, e.g.
                    // "9.5" against target "8"; equal values such as "8" against "8" give false.
                    this.ExceedsTargetedFuel = true;
                    return;
                }
                this.ExceedsTargetedFuel = false;
                return;
            }
            this.ExceedsTargetedFuel = false;
        }
    }
}

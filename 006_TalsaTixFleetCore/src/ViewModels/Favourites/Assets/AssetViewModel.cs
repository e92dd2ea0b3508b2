/*
 * Holds one asset's editable details for a screen, and raises a property-change notification from
 * each setter so bound views refresh. Most setters also raise IsDirty, and its getter rebuilds two
 * check models (asset and asset device), hashes them and compares each hash with a baseline
 * captured when IsDirty, IsAssetDirty or IsAssetDeviceDirty is set to false. Until a baseline is
 * captured, every dirty flag reads false. Setters of the entity-typed properties (asset type, fuel
 * type, config group, country, unit type) push a display name into a matching name property. The
 * three threshold strings write through into Thresholds. Setting a nonzero SiteId starts a
 * background lookup that fills Site and BreadCrumb.
 */
using System;
using System.Threading.Tasks;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using MvvmCross.Logging;
using MvvmCross.Navigation;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    /// <summary>
    /// Also serves as a selectable list item: the Selected setter swaps the Drawable check image
    /// between two named resources.
    /// </summary>
    public class AssetViewModel : BaseViewModel, ISelection
    {
        private long _assetId;
        private long _orgId;
        private long _siteId;
        /// <summary>
        /// Nullable. HasFmVehicleId only compares it with zero, so a null value counts as having an
        /// id.
        /// </summary>
        private int? _fmVehicleId;
        private bool _selected;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IUserSettings _userSettings;
        /// <summary>
        /// Backs IsDeletedAssetImage. It changes only through that setter, which also raises
        /// IsDirty.
        /// </summary>
        private bool _isDeletedAssetImage;
        

        private bool _isTabsBeacon;
        private long _driverId;
        private AssetTypeEntity _assetType;
        private FuelTypeEntity _fuelType;
        private ModelConsumption _targetFuelConsumption;
        private ConfigGroupEntity _configGroup;
        private CountryEntity _country;
        private ModelAssetMobileDeviceTypeEntity _unitType;
        private ModelAssetDeviceEventThresholdEntity _thresholds;
        /// <summary>
        /// Overspeeding and the two harsh-driving values are kept here as strings even when
        /// Thresholds is null. They are pushed into Thresholds only when the matching sub-entity
        /// exists.
        /// </summary>
        private string _overspeeding;
        private string _harshBraking;
        private string _harshAcceleration;
        /// <summary>
        /// Baseline hashes for dirty tracking. While null or empty, IsAssetDirty and
        /// IsAssetDeviceDirty return false, whatever the current values are.
        /// </summary>
        private string _assetcleanHash;
        private string _assetDevicecleanHash;
        private bool _hasUSARulesetInUse;
        private CoreEnums.SubscriptionState _subscriptionStatus;

        /// <summary>
        /// Only stores the dependencies and passes logging and navigation to the base class. No
        /// data is loaded here, and no dirty baseline is taken.
        /// </summary>
        public AssetViewModel(
            IAssetManager assetManager,
            IDriverManager driverManager,
            IUserSettings userSettings,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _assetManager = assetManager;
            _driverManager = driverManager;
            _userSettings = userSettings;
        }

        /// <summary>
        /// Plain auto-properties: changing them raises no notification and does not re-raise
        /// IsDirty.
        /// </summary>
        public bool AllOption { get; set; }
        public bool IsCommissioned { get; set; }

        private string _site = string.Empty;

        

        private string _name = string.Empty;

        private string _vehicleNo = string.Empty;

        private string _fleetNumber = string.Empty;
        private string _imageUrl = string.Empty;

        private string _icon = string.Empty;
        private string _iconColour = string.Empty;
        private string _drawable = string.Empty;
        private string _breadCrumb = string.Empty;
        private string _targetFuelConsumptionValue = string.Empty;
        /// <summary>
        /// Starts as an empty array rather than null, so bindings read a non-null value before any
        /// image is picked.
        /// </summary>
        private byte[] _selectedAssetImage = new byte[0];

        public string BreadCrumb
        {
            get { return _breadCrumb; }
            set
            {
                _breadCrumb = value;
                // HasBreadCrumb is not raised here. GetSiteName raises it after setting
                // BreadCrumb.
                RaisePropertyChanged(() => BreadCrumb);
            }
        }


        public long AssetId
        {
            get { return _assetId; }
            set
            {
                _assetId = value;
                RaisePropertyChanged(() => AssetId);
                // Raising IsDirty makes bindings re-read its getter, which rebuilds and rehashes
                // both check models on every read.
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        
        public long OrgId
        {
            get => _orgId;
            set
            {
                _orgId = value; RaisePropertyChanged(() => OrgId);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public long SiteId
        {
            get => _siteId;
            set
            {
                _siteId = value;
                RaisePropertyChanged(() => SiteId);
                RaisePropertyChanged(nameof(IsDirty));
                // Zero means no site. No lookup is made and Site keeps whatever it held before.
                // Any nonzero value, even the same one again, starts a new lookup.
                if (SiteId != 0)
                {
                    // Not awaited: the setter returns before Site and BreadCrumb are updated.
                    GetSiteName();
                }
            }
        }

        /// <summary>
        /// Filled by GetSiteName. Its setter does not raise IsDirty.
        /// </summary>
        public string Site
        {
            get => _site; 

            set
            {
                _site = value;

                RaisePropertyChanged(() => Site);
            }
        }

        public string Name
        {
            get => _name; 

            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public string VehicleNo
        {
            get => _vehicleNo; 

            set
            {
                _vehicleNo = value;
                RaisePropertyChanged(() => VehicleNo);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        public int? FmVehicleId
        {
            get => _fmVehicleId;

            set
            {
                _fmVehicleId = value;
                RaisePropertyChanged(() => FmVehicleId);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public string FleetNumber
        {
            get => _fleetNumber;

            set
            {
                _fleetNumber = value;
                RaisePropertyChanged(() => FleetNumber);
                // ShouldShowFleetNumber is derived from _fleetNumber, so it must be re-raised
                // whenever the fleet number changes.
                RaisePropertyChanged(() => ShouldShowFleetNumber);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public string ImageUrl
        {
            // The raw value is stored, and every read builds the full URL from it using the
            // current auth token and the asset manager's image query string. A null value stays
            // null because of the null-conditional call.
            get => _imageUrl?.ToImageUrlString(_userSettings.AuthToken, _assetManager.GetImageQueryString());

            set
            {
                _imageUrl = value;
                RaisePropertyChanged(() => ImageUrl);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification.
        /// </summary>
        public string AssetImage { get; set; }

        public byte[] SelectedAssetImage
        {
            get => _selectedAssetImage;

            set
            {
                _selectedAssetImage = value;
                RaisePropertyChanged("SelectedAssetImage");
                // AssetTypeImage is also raised, so bindings on it re-read whenever the picked
                // image bytes change.
                RaisePropertyChanged("AssetTypeImage");
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public bool IsDeletedAssetImage
        {
            get => _isDeletedAssetImage;

            set
            {
                _isDeletedAssetImage = value;
                RaisePropertyChanged("IsDeletedAssetImage");
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public string Icon
        {
            get => _icon;

            set
            {
                _icon = value;
                RaisePropertyChanged(() => Icon);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public string IconColour
        {
            get => _iconColour;

            set
            {
                _iconColour = value;
                RaisePropertyChanged(() => IconColour);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public bool Selected
        {
            get => _selected; 
            set
            {
                _selected = value;

                // Setting Drawable through its property raises its own notification and IsDirty as
                // well.
                Drawable = _selected ? "talsatix_btn_check_on_holo_light" : "talsatix_btn_check_off_holo_light";
                RaisePropertyChanged(() => Selected);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public string Drawable
        {
            get => _drawable; 

            set
            {
                _drawable = value;
                RaisePropertyChanged(() => Drawable);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public bool ShouldShowAssetId
        {
            // Depends on HasFmVehicleId, not on AssetId, and is hidden in light mode. Neither this
            // nor ShouldShowFleetNumber is re-raised by the FmVehicleId setter.
            get { return !SharedContext.IsLight && HasFmVehicleId; }
        }

        public bool ShouldShowFleetNumber
        {
            get { return !SharedContext.IsLight && HasFleetNo; }
        }

        public bool HasFmVehicleId
        {
            // Uses a lifted nullable comparison: null != 0 is true, so only an explicit 0 gives
            // false.
            get { return _fmVehicleId != 0; }
        }

        public bool HasFleetNo
        {
            get { return !string.IsNullOrEmpty(_fleetNumber); } 
        }

        public string FmVehicleIdText
        {
            get { return LanguageResolver.FmVehicleIdText; }
        }
        public string FleetNoText
        {
            get { return LanguageResolver.FleetNoText; }
        }

        public bool HasBreadCrumb
        {
            get { return !string.IsNullOrEmpty(_breadCrumb); }
        }

        /// <summary>
        /// Seeded by the TargetFuelConsumption setter. Editing this string afterwards does not
        /// write back into the ModelConsumption object.
        /// </summary>
        public string TargetFuelConsumptionValue
        {
            get => _targetFuelConsumptionValue;

            set
            {
                _targetFuelConsumptionValue = value;
                RaisePropertyChanged(() => TargetFuelConsumptionValue);
                RaisePropertyChanged(nameof(IsDirty));
            }

            
        }


        public bool IsTabsBeacon
        {
            get => _isTabsBeacon; 

            set
            {
                _isTabsBeacon = value;
                RaisePropertyChanged(() => IsTabsBeacon);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        

        
        #region New properties for CreateOrUpdate
        private string _description = string.Empty;
        public string Description
        {
            get => _description; 

            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _siteName = string.Empty;
        public string SiteName
        {
            get
            {
                // Blank or whitespace-only names read back as the localized "site not selected"
                // text, so the getter never returns an empty name.
                if (string.IsNullOrWhiteSpace(_siteName))
                    return LanguageResolver.SiteNotSelected;
                return _siteName;
            }

            set
            {
                _siteName = value;
                RaisePropertyChanged(() => SiteName);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        /// <summary>
        /// No notification and no IsDirty raise. Bindings will not see changes made after the first
        /// read.
        /// </summary>
        public long DriverId
        {
            get => _driverId;

            set
            {
                _driverId = value;
            }
        }
        private string _defaultUser = string.Empty;
        public string DefaultUser
        {
            get
            {
                // The fallback text for a blank default user depends on light mode, which is
                // passed to the extension as a flag.
                if (string.IsNullOrWhiteSpace(_defaultUser))
                    return Extensions.ToTranslatedNoDefaultUserOrDriverText(SharedContext.IsLight);
                return _defaultUser;
            }

            set
            {
                _defaultUser = value;

                RaisePropertyChanged(() => DefaultUser);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        public AssetTypeEntity AssetType
        {
            get => _assetType;

            set
            {
                _assetType = value;
                // A null type only swaps the name to a localized placeholder, which differs
                // between light and full mode. AssetTypeImage is left as it was.
                if (_assetType == null)
                {
                    if (SharedContext.IsLight)
                        AssetTypeName = LanguageResolver.VehicleTypeSelect;
                    else
                        AssetTypeName = LanguageResolver.AssetTypeSelect;
                }
                else { 
                    AssetTypeName = _assetType.Name;
                    // Goes through the AssetTypeImage setter, so the type's image name is
                    // normalized there.
                    AssetTypeImage = _assetType.Image;
                }
                // AssetTypeName was already raised by its own setter. This raises it a second time
                // after the type changes.
                RaisePropertyChanged(() => AssetTypeName);
                RaisePropertyChanged(() => AssetType);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _assetTypeImage = string.Empty;
        public string AssetTypeImage
        {
            get => _assetTypeImage; 

            set
            {
                _assetTypeImage = value;
                // Non-blank values are normalized into a resource-style name: for example
                // "small-van.jpg" becomes "small_van". Null or whitespace values are stored as
                // given.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // Every "-" and every ".jpg" is affected, not only a trailing extension:
                    // "a-b.jpg.jpg" becomes "a_b".
                    _assetTypeImage = value.Replace("-", "_").Replace(".jpg", "");
                }
                RaisePropertyChanged(() => AssetTypeImage);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _assetTypeName = string.Empty;
        public string AssetTypeName
        {
            get => _assetTypeName; 

            set
            {
                _assetTypeName = value;
                RaisePropertyChanged(() => AssetTypeName);
                RaisePropertyChanged(nameof(IsDirty));
            }

        }
        private string _vinNumber = string.Empty;

        public string VinNumber
        {
            get => _vinNumber; 

            set
            {
                _vinNumber = value;
                RaisePropertyChanged(() => VinNumber);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _registrationNumber = string.Empty;
        public string RegistrationNo
        {
            get => _registrationNumber; 

            set
            {
                _registrationNumber = value;
                RaisePropertyChanged(() => RegistrationNo);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _make = string.Empty;
        public string Make
        {
            get => _make; 

            set
            {
                _make = value;
                RaisePropertyChanged(() => Make);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _model = string.Empty;
        public string Model
        {
            get => _model;

            set
            {
                _model = value;
                RaisePropertyChanged(() => Model);
                RaisePropertyChanged(nameof(IsDirty));
            }

        }

        private string _year = string.Empty;
        public string Year
        {
            get => _year; 

            set
            {
                _year = value;
                RaisePropertyChanged(() => Year);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }


        public FuelTypeEntity FuelType
        {
            get => _fuelType;

            set
            {
                _fuelType = value;

                // A null fuel type shows the localized fuel-type prompt rather than an empty name.
                if (_fuelType == null)
                    FuelTypeName = LanguageResolver.FuelTypeSelect;
                else { 
                    FuelTypeName = _fuelType.Name;
                }
                RaisePropertyChanged(() => FuelType);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        private string _fuelTypeName = string.Empty;
        public string FuelTypeName
        {
            get => _fuelTypeName; 

            set
            {
                _fuelTypeName = value;
                RaisePropertyChanged(() => FuelTypeName);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public ModelConsumption TargetFuelConsumption
        {
            get => _targetFuelConsumption;

            set
            {
                _targetFuelConsumption = value;

                // A null consumption leaves TargetFuelConsumptionValue unchanged, so the
                // previously shown value remains.
                if (_targetFuelConsumption != null)
                {
                    TargetFuelConsumptionValue = _targetFuelConsumption.Value;
                }

                RaisePropertyChanged(() => TargetFuelConsumption);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _colour = string.Empty;
        public string Colour
        {
            get => _colour; 

            set
            {
                _colour = value;
                RaisePropertyChanged(() => Colour);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Starts with Value "0" and an empty unit, so OdometerValue and Odometer agree from the
        /// start.
        /// </summary>
        private ModelOdometerEntity _odometer = new ModelOdometerEntity() {Value = "0",Unit = string.Empty};

        public ModelOdometerEntity Odometer
        {
            // Reading has side effects: a null entity is replaced with a new zero entity, and an
            // empty Value is rewritten to "0" in place, without any notification.
            get
            {
                if (_odometer == null)
                {
                    _odometer = new ModelOdometerEntity()
                    { Value = "0", Unit = string.Empty };
                }

                if (string.IsNullOrEmpty(_odometer.Value))
                {
                    _odometer.Value = "0";
                }

                return _odometer;
            }

            set
            {
                _odometer = value;
                // Assigns the backing field directly instead of the OdometerValue setter, so the
                // value is not written back into the entity and IsDirty is not raised. Assigning
                // null keeps the last OdometerValue.
                if (_odometer != null)
                {
                    _odometerValue = _odometer.Value;
                    RaisePropertyChanged(() => OdometerValue);
                }
                RaisePropertyChanged(() => Odometer);
            }
        }

        private string _odometerValue = "0";
        public string OdometerValue
        {
            get => _odometerValue;

            set
            {
                _odometerValue = value;
                // Goes through the Odometer getter, so a null entity is recreated before the value
                // is written into it.
                Odometer.Value = _odometerValue;
                RaisePropertyChanged(() => OdometerValue);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public ConfigGroupEntity ConfigGroup
        {
            get => _configGroup;

            set
            {
                _configGroup = value;
                // Same pattern as FuelType: null shows the localized config-group prompt, and
                // otherwise the group's own name is shown.
                if (_configGroup == null)
                    ConfigGroupName = LanguageResolver.ConfigGroupSelect;
                else { ConfigGroupName = _configGroup.Name; }
                RaisePropertyChanged(() => ConfigGroup);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        string _configGroupname = string.Empty;
        public string ConfigGroupName
        {
            get => _configGroupname; 

            set
            {
                _configGroupname = value;
                RaisePropertyChanged(() => ConfigGroupName);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        public CountryEntity Country
        {
            get => _country;

            set
            {
                _country = value;
                // A null country shows the localized country prompt. The name setter raises
                // IsDirty a second time.
                if (_country == null)
                    CountryName = LanguageResolver.CountrySelect;
                else { CountryName = _country.Name; }
                RaisePropertyChanged(() => Country);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _countryName = string.Empty;
        public string CountryName
        {
            get => _countryName; 

            set
            {
                _countryName = value;
                RaisePropertyChanged(() => CountryName);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _engineNumber = string.Empty;
        public string EngineNumber
        {
            get => _engineNumber; 

            set
            {
                _engineNumber = value;
                RaisePropertyChanged(() => EngineNumber);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        private string _assetIdText = string.Empty;
        public string AssetIdText
        {
            get => _assetIdText; 

            set
            {
                _assetIdText = value;
                RaisePropertyChanged(() => AssetIdText);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _additionalMobileDevice = string.Empty;
        public string AdditionalMobileDevice
        {
            get => _additionalMobileDevice; 

            set
            {
                _additionalMobileDevice = value;
                RaisePropertyChanged(() => AdditionalMobileDevice);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _notes = string.Empty;
        public string Notes
        {
            get => _notes; 

            set
            {
                _notes = value;
                RaisePropertyChanged(() => Notes);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _talsatixAccountNumber = string.Empty;
        public string TalsaTixAccountNumber
        {
            get => _talsatixAccountNumber; 

            set
            {
                _talsatixAccountNumber = value;
                RaisePropertyChanged(() => TalsaTixAccountNumber);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _imei = string.Empty;
        public string Imei
        {
            get => _imei;
            set
            {
                _imei = value;
                RaisePropertyChanged(() => Imei);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        public ModelAssetMobileDeviceTypeEntity UnitType
        {
            get => _unitType;

            set
            {
                _unitType = value;
                // Unlike the other entity setters, a null unit type clears the name to empty
                // instead of showing a localized prompt.
                if(_unitType == null)
                    UnitTypeName = "";
                else { UnitTypeName = _unitType.Description; }
                
                RaisePropertyChanged(() => UnitType);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }
        private string _unitTypeName = string.Empty;
        public string UnitTypeName
        {
            get => _unitTypeName; 

            set
            {
                _unitTypeName = value;
                RaisePropertyChanged(() => UnitTypeName);
                RaisePropertyChanged(nameof(IsDirty));
            }

        }

        /// <summary>
        /// Replacing Thresholds does not refresh the Overspeeding, HarshBraking or
        /// HarshAcceleration strings. Those only flow from the strings into Thresholds, and only
        /// when they are set.
        /// </summary>
        public ModelAssetDeviceEventThresholdEntity Thresholds
        {
            get => _thresholds;

            set
            {
                _thresholds = value;
                RaisePropertyChanged(() => Thresholds);
            }
        }

        public string Overspeeding
        {
            get => _overspeeding;

            set
            {
                _overspeeding = value;
                // Writes through only when both Thresholds and its Speeding entry exist. Otherwise
                // the value lives only in this view model.
                if (Thresholds != null && Thresholds.Speeding != null)
                    Thresholds.Speeding.Value = _overspeeding;
                RaisePropertyChanged(() => Overspeeding);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        private string _overspeedingDefault = string.Empty;

        /// <summary>
        /// Holds the value RevertThresholdsToDefault copies back into Overspeeding. Changing it
        /// does not raise IsDirty.
        /// </summary>
        public string OverspeedingDefault
        {
            get => _overspeedingDefault; 

            set
            {
                _overspeedingDefault = value;
                RaisePropertyChanged(() => OverspeedingDefault);
            }
        }

        private string _overspeedingUnit = string.Empty;

        public string OverspeedingUnit
        {
            get
            {
                // An empty or null unit reads back as "km/h", so a label always has a unit to
                // show.
                if (string.IsNullOrEmpty(_overspeedingUnit))
                    return "km/h";
                return _overspeedingUnit;
            }

            set
            {
                _overspeedingUnit = value;
                RaisePropertyChanged(() => OverspeedingUnit);
            }
        }

        public string HarshBraking
        {
            get => _harshBraking;

            set
            {
                _harshBraking = value;
                // Same write-through rule as Overspeeding, guarded by the HarshBraking entry.
                if (Thresholds != null && Thresholds.HarshBraking != null)
                    Thresholds.HarshBraking.Value = _harshBraking;
                RaisePropertyChanged(() => HarshBraking);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        private string _harshBrakingDefault = string.Empty;

        public string HarshBrakingDefault
        {
            get => _harshBrakingDefault; 

            set
            {
                _harshBrakingDefault = value;
                RaisePropertyChanged(() => HarshBrakingDefault);
            }
        }

        private string _harshBrakingUnit = string.Empty;

        public string HarshBrakingUnit
        {
            get
            {
                // Falls back to "km/s" when no unit has been set. HarshAccelerationUnit below uses
                // the same fallback.
                if (string.IsNullOrEmpty(_harshBrakingUnit))
                    return "km/s";
                return _harshBrakingUnit;
            }

            set
            {
                _harshBrakingUnit = value;
                RaisePropertyChanged(() => HarshBrakingUnit);
            }
        }

        public string HarshAcceleration
        {
            get => _harshAcceleration;

            set
            {
                _harshAcceleration = value;
                // Same write-through rule as Overspeeding, guarded by the HarshAcceleration entry.
                if (Thresholds != null && Thresholds.HarshAcceleration != null)
                    Thresholds.HarshAcceleration.Value = _harshAcceleration;
                RaisePropertyChanged(() => HarshAcceleration);
                RaisePropertyChanged(nameof(IsDirty));
            }
        }

        private string _harshAccelerationDefault = string.Empty;

        public string HarshAccelerationDefault
        {
            get => _harshAccelerationDefault; 

            set
            {
                _harshAccelerationDefault = value;
                RaisePropertyChanged(() => HarshAccelerationDefault);
            }
        }

        private string _harshAccelerationUnit = string.Empty;

        public string HarshAccelerationUnit
        {
            get
            {
                if (string.IsNullOrEmpty(_harshAccelerationUnit))
                    return "km/s";
                return _harshAccelerationUnit;
            }

            set
            {
                _harshAccelerationUnit = value;
                RaisePropertyChanged(() => HarshAccelerationUnit);
            }
        }

        public bool IsDirty
        {
            get
            {
                // True when either part differs from its baseline. Both parts read false until a
                // baseline has been captured.
                return IsAssetDirty || IsAssetDeviceDirty;


            }
            set
            {
                // Assigning true does nothing. Assigning false takes both baselines from the
                // current values, so the owner should set it to false once loading is finished, or
                // dirty tracking stays off.
                if (!value)
                {
                    // Both hashes are captured before any notification is raised, so bindings
                    // re-reading IsDirty then see false.
                    _assetcleanHash = this.CreateAssetCheckModel().GetHash();
                    _assetDevicecleanHash = this.CreateAssetDeviceCheckModel().GetHash();

                    RaisePropertyChanged(nameof(IsDirty));
                    RaisePropertyChanged(nameof(IsAssetDirty));
                    RaisePropertyChanged(nameof(IsAssetDeviceDirty));
                }
            }
        }

        public bool IsAssetDirty
        {
            get
            {

                // Example: with a baseline already captured, changing Make changes the hash only
                // if Make is part of the asset check model. In that case this returns true until
                // the baseline is captured again.
                return !string.IsNullOrEmpty(_assetcleanHash) && this.CreateAssetCheckModel().GetHash() != _assetcleanHash;
            }
            set
            {
                // Resets only the asset baseline. The device baseline is left as it was, so
                // IsDirty can stay true.
                if (!value)
                {
                    _assetcleanHash = this.CreateAssetCheckModel().GetHash();
                    RaisePropertyChanged(nameof(IsAssetDirty));
                    RaisePropertyChanged(nameof(IsDirty));
                }
            }
        }

        public bool IsAssetDeviceDirty
        {
            get
            {

                // Same comparison as IsAssetDirty, but against the device check model and its own
                // baseline.
                return !string.IsNullOrEmpty(_assetDevicecleanHash) && this.CreateAssetDeviceCheckModel().GetHash() != _assetDevicecleanHash;


            }
            set
            {
                if (!value)
                {
                    // Resetting the device baseline does not affect the asset baseline.
                    _assetDevicecleanHash = this.CreateAssetDeviceCheckModel().GetHash();
                    RaisePropertyChanged(nameof(IsAssetDeviceDirty));
                    RaisePropertyChanged(nameof(IsDirty));

                }
            }
        }

        public bool HasUSARulesetInUse
        {
            get => _hasUSARulesetInUse;

            set
            {
                _hasUSARulesetInUse = value;
                // Raises no IsDirty, so toggling this flag does not mark the form as changed.
                RaisePropertyChanged(() => HasUSARulesetInUse);

            }
        }

        public CoreEnums.SubscriptionState SubscriptionStatus
        {
            get => _subscriptionStatus;
            // SetProperty raises a notification only when the value actually changes. IsDirty is
            // not raised.
            set => SetProperty(ref _subscriptionStatus, value);
        }

        #endregion

        #region Commands and Command fields


        #region Command methods

        /// <summary>
        /// Called by the SiteId setter for nonzero ids, and can also be called directly. It reads
        /// _siteId when the task runs, not when it was started.
        /// </summary>
        public void GetSiteName()
        {
            // Runs on the thread pool and is not awaited. Nothing here observes exceptions thrown
            // by GetSite.
            Task.Run(async () =>
            {
                var result = await _assetManager.GetSite(_siteId);

                // A missing site leaves the previous Site and BreadCrumb in place.
                if (result == null) return;

                // Null names and breadcrumbs are stored as empty strings, so HasBreadCrumb reads
                // false for them.
                Site = result.Name ?? string.Empty;
                BreadCrumb = result.BreadCrumb ?? string.Empty;
                // These derived flags have no notifying setter of their own, so they are raised
                // here after the lookup completes.
                RaisePropertyChanged(() => HasBreadCrumb);
                RaisePropertyChanged(() => HasFleetNo);
                RaisePropertyChanged(() => HasFmVehicleId);

            });
        }

        /// <summary>
        /// Goes through the public setters, so each default is written into Thresholds where the
        /// entry exists and IsDirty is raised. If a default was never set, it is an empty string.
        /// </summary>
        public void RevertThresholdsToDefault()
        {
            Overspeeding = OverspeedingDefault;
            HarshBraking = HarshBrakingDefault;
            HarshAcceleration = HarshAccelerationDefault;
        }

        #endregion

        #endregion
    }
}

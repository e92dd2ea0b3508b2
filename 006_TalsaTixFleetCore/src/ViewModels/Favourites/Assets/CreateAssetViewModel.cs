/*
 * Drives the screen for adding a new asset or editing an existing one, including registering or
 * deregistering a tracking unit on it. Initialize reads the navigation tuple: a non-zero asset id
 * loads that asset's details (and, when it is commissioned, its device details and event
 * thresholds), while zero prepares a blank asset with a default type, site and icon. Picker
 * screens send their choices back as messenger messages handled by the observer methods, and each
 * bound property setter writes into the wrapped AssetViewModel and runs the validator for that
 * property. DoSaveAsync saves the asset details and the device settings as separate steps and then
 * closes with the asset as the result. The subscriptions made in the constructor are released in
 * ViewDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using FFImageLoading;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.Platform.UserInteraction;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using TalsaTix.Fleet.Core.Validation;
using TalsaTix.Fleet.Core.Validation.Validators;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.PictureChooser;
using TalsaTix.Fleet.Utilities.Platform.Scanner;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Assets;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Commands;
using MvvmCross.Core;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using MvvmCross.WeakSubscription;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Assets
{
    /// <summary>
    /// The navigation parameter is a tuple of an asset id and a flag that opens the unit activation
    /// tab, and the AssetViewModel is what the screen returns when it closes after a save.
    /// </summary>
    public class CreateAssetViewModel : BaseViewModel<(long,bool), AssetViewModel>, IDirtyCheckViewModel
    {
        /// <summary>
        /// Each token is kept so that ViewDestroy can unsubscribe the matching message type when
        /// the view finishes.
        /// </summary>
        private MvxSubscriptionToken SiteSelectedToken { get; set; }
        private MvxSubscriptionToken DefaultUserSelectedToken { get; set; }
        private MvxSubscriptionToken FuelTypeSelectedToken { get; set; }
        private MvxSubscriptionToken TrackingIconSelectedToken { get; set; }
        private MvxSubscriptionToken ConfigGroupSelectedToken { get; set; }
        private readonly IOrganisationManager _orgManager;
        private readonly IAssetManager _assetManager;
        private readonly IDriverManager _driverManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IBarcodeScanner _barcodeScanner;
        private readonly IUserSettings _userSettings;
        private readonly IValidateRequest _validateRequest;
        private readonly IDropDown _dropDown;
        private readonly IPictureChooser _pictureChooser;
        private readonly ISubscriptionManager _subscriptionManager;
        /// <summary>
        /// Weak subscription to the current Asset's property changes; InitAssetDirtyState replaces
        /// it whenever Asset is reloaded, and ViewDestroy disposes it.
        /// </summary>
        private IDisposable _dirtyAssetToken;
        /// <summary>
        /// Filled in by Initialize; the banner text getters read its counts directly, so they
        /// depend on that call having completed first.
        /// </summary>
        private ModelSubscriptionSummaryEntity _subscriptionSummary;
        private bool _isUnitRegistered;
        private bool _isThresholdUnitType;
        private bool _manuallyEnterAssetDetails;
        private string targetFuelConsumptionLabel;
        private bool _defaultUserEnabled;
        private bool _setIcon;
        private string _originalRegNumber;
        private bool useValidationValues;
        private bool _hasNoAvailableSubscriptions;
        /// <summary>
        /// Starts on the asset details tab; Initialize overrides this from the second item of the
        /// navigation parameter.
        /// </summary>
        private bool _isAssetDetailsSelected = true;
        private bool _areThresholdsVisible = true;
        private bool _isValid = true;
        /// <summary>
        /// Initialize recomputes this from the navigation parameter, so the true default only holds
        /// until that runs.
        /// </summary>
        private bool _editMode = true;
        private bool _assetIdEnabled = true;

        /// <summary>
        /// The five message handlers are subscribed here, so choices made on picker screens opened
        /// from this one reach the view model even while it is not the visible screen.
        /// </summary>
        public CreateAssetViewModel(IMvxMessenger messenger, IOrganisationManager orgManager, IAssetManager assetManager, IDriverManager driverManager, IUserInteraction userInteraction, IBarcodeScanner barcodeScanner, IUserSettings userSettings, IValidateRequest validateRequest, IDropDown dropDown, IPictureChooser pictureChooser, ISubscriptionManager subscriptionManager, IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _subscriptionManager = subscriptionManager;
            _orgManager = orgManager;
            _assetManager = assetManager;
            _driverManager = driverManager;
            _userInteraction = userInteraction;
            _barcodeScanner = barcodeScanner;
            _userSettings = userSettings;
            _validateRequest = validateRequest;
            _dropDown = dropDown;
            _pictureChooser = pictureChooser;
            SiteSelectedToken = messenger.Subscribe<SiteSelectedMessage>(OnSiteSelected);
            DefaultUserSelectedToken = messenger.Subscribe<DefaultUserSelectedMessage>(OnDefaultUserSelected);
            FuelTypeSelectedToken = messenger.Subscribe<FuelTypeSelectedMessage>(OnFuelTypeSelected);
            TrackingIconSelectedToken = messenger.Subscribe<TrackingIconSelectedMessage>(OnTrackingIconSelected);
            ConfigGroupSelectedToken = messenger.Subscribe<ConfigGroupSelectedMessage>(OnConfigGroupSelected);
        }

        /// <summary>
        /// The app bar uses the shared dirty-check buttons, whose enabled state
        /// AssetPropertyChanged keeps in step with Asset.IsDirty.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons() => this.CreateDirtyCheckButtons();

        /// <summary>
        /// AssetViewModel.
        /// </summary>
        public AssetViewModel Asset { get; set; }

        #region Properties

        /// <summary>
        /// Runs when the screen opens and again from SaveAssetAsync after a new asset is created,
        /// so every step must cope with being repeated; it builds a fresh Asset each time.
        /// </summary>
        public override async System.Threading.Tasks.Task Initialize()
        {
            // A new Asset instance is created on every run, which is why the dirty subscription is
            // rebuilt and several wrapper properties are raised again at the end.
            Asset = Mvx.IoCConstruct<AssetViewModel>();
            try
            {
                IsLoading = true;

                _subscriptionSummary = await _subscriptionManager.GetSubscriptionsSummaryAsync().ConfigureAwait(false);
                // The no-subscriptions state is only possible in the light context: with zero
                // self-install and zero tamper-proof subscriptions it becomes true, with either
                // count above zero it is false, and outside the light context it is false whatever
                // the counts.
                HasNoAvailableSubscriptions = SharedContext.IsLight && 
                                              _subscriptionSummary.TotalSelfInstallSubscriptionAvailableQuantity == 0 &&
                                              _subscriptionSummary.TotalTamperProofSubscriptionAvailableQuantity == 0;

                // A zero asset id means a new asset is being created; any other id switches the
                // screen into edit mode and locks the asset id field.
                EditMode = NavigationParameter.Item1 != 0;
                AssetIdEnabled = !EditMode;
                // When the second item of the parameter is true, the screen opens on the unit
                // activation tab instead of the asset details tab.
                IsAssetDetailsSelected = !NavigationParameter.Item2;
                var targetFuelMeasurementVolume = await _assetManager.GetUserConversionUnitAsync(UnitType.Volume, _userSettings.UserProfile.ConsumptionType, _userSettings.UserProfile.MeasurementType);
                var targetFuelConsumption = await _assetManager.GetUserConversionUnitAsync(UnitType.Consumption, _userSettings.UserProfile.ConsumptionType, _userSettings.UserProfile.MeasurementType);
                // The unit text depends on consumption type: with KmPerUnit it is volume, "/100",
                // then the consumption unit, otherwise consumption unit, "/", then volume; for
                // units of L and km that gives "L/100km" in the first case and "km/L" in the
                // second.
                TargetFuelConsumptionLabel = string.Format(LanguageResolver.TargetFuelConsumption, _userSettings.UserProfile.ConsumptionType == ConsumptionType.KmPerUnit ? $"{targetFuelMeasurementVolume}/100{targetFuelConsumption}" : $"{targetFuelConsumption}/{targetFuelMeasurementVolume}");
                Errors.Clear();
                // Loads the unit activation permission that DoSaveAsync later reads from
                // Permissions before offering to register a unit.
                FetchPlatformPermission(CorePermissions.CanActivateUnit.Id);
                Asset.HasUSARulesetInUse = _userSettings.HasUSARulesetInUse;
                // The manual entry checkbox starts checked outside the light context and unchecked
                // inside it.
                IsManualEntryChecked = !SharedContext.IsLight;

                var selectedOrg = await _orgManager.LoadSelectedOrganisation();
                var organisation = await _orgManager.GetOrganisationDetailsAsync(selectedOrg.Id);
                // VIN and fleet number validation rules are taken from the organisation only when
                // it uses validation values; otherwise those properties keep whatever they held
                // before.
                UseValidationValues = organisation.UseValidationValues;
                if(organisation.UseValidationValues)
                {
                    VINNumberValidation = organisation.VinNumber;
                    FleetNumberValidation = organisation.FleetNumber;
                }

                if (EditMode)
                {
                    NavbarTitle = SharedContext.IsLight ? LanguageResolver.EditVehicle : LanguageResolver.EditAsset;

                    // The id is set before the fetch so that later calls in this method, such as
                    // loading device details, read the correct asset.
                    Asset.AssetId = NavigationParameter.Item1;
                    var model = await _assetManager.GetAssetDetailById(Asset.AssetId).ConfigureAwait(false);
                    // The loaded model is mapped to a separate AssetViewModel and its fields are
                    // copied one by one onto Asset; note that Description is filled from the
                    // asset's Name.
                    var assetVm = model.Map<AssetViewModel>();
                    Asset.Name = assetVm.Name;
                    Asset.SiteId = assetVm.SiteId;
                    // A site name is only looked up for a non-zero site id, and a missing site
                    // leaves SiteName unset.
                    if (Asset.SiteId != 0)
                    {
                        var site = await _orgManager.GetSitebyId(Asset.SiteId);
                        if (site != null)
                        {
                            Asset.SiteName = site.Name;
                        }
                    }
                    // The default user picker is enabled only when the asset has a site.
                    DefaultUserEnabled = Asset.SiteId != 0;

                    Asset.DriverId = assetVm.DriverId;
                    Asset.DefaultUser = assetVm.DefaultUser;
                    Asset.ImageUrl = assetVm.ImageUrl;
                    Asset.AssetType = assetVm.AssetType;
                    Asset.VinNumber = assetVm.VinNumber;
                    // The loaded registration number is kept in OriginalRegNumber alongside the
                    // editable value.
                    Asset.RegistrationNo = OriginalRegNumber = assetVm.RegistrationNo;
                    Asset.Make = assetVm.Make;
                    Asset.Model = assetVm.Model;
                    Asset.Year = assetVm.Year;
                    Asset.FuelType = assetVm.FuelType;
                    Asset.TargetFuelConsumption = assetVm.TargetFuelConsumption;
                    Asset.Colour = assetVm.Colour;
                    Asset.Icon = assetVm.Icon;
                    Asset.IconColour = assetVm.IconColour;
                    Asset.Description = assetVm.Name;
                    Asset.AssetImage = assetVm.AssetImage;
                    Asset.FmVehicleId = assetVm.FmVehicleId;
                    // When the asset has no FmVehicleId the text shows "0", which SaveAssetAsync
                    // later parses back into FmVehicleId.
                    Asset.AssetIdText = assetVm.FmVehicleId.HasValue ? assetVm.FmVehicleId.Value.ToString() : "0";
                    Asset.ConfigGroup = assetVm.ConfigGroup;
                    Asset.Country = assetVm.Country;
                    Asset.FleetNumber = FleetNumber = assetVm.FleetNumber;
                    Asset.EngineNumber = assetVm.EngineNumber;
                    Asset.TalsaTixAccountNumber = assetVm.TalsaTixAccountNumber;
                    Asset.AdditionalMobileDevice = assetVm.AdditionalMobileDevice;
                    Asset.Notes = assetVm.Notes;
                    // UnitType is cleared here and only set again by GetAssetDeviceDetailsAsync,
                    // which runs only for commissioned assets.
                    Asset.UnitType = null;
                    Asset.IsCommissioned = assetVm.IsCommissioned;
                    Asset.SubscriptionStatus = assetVm.SubscriptionStatus;
                    // The registered state shown on the unit activation tab mirrors whether the
                    // asset is commissioned.
                    IsUnitRegistered = assetVm.IsCommissioned;

                    // Device details, IMEI and thresholds are loaded only for commissioned assets,
                    // passing the odometer that came with the asset details.
                    if(assetVm.IsCommissioned)
                    {
                        await GetAssetDeviceDetailsAsync(assetVm.Odometer).ConfigureAwait(false);
                    }
                    // Resetting the dirty state after all values are loaded means the loaded
                    // values are not counted as user edits, so Save stays disabled until the user
                    // changes something.
                    InitAssetDirtyState();
                }
                else
                {
                    // Default to Asset type to car.
                    var assetTypeList = await _assetManager.FetchAssetTypes().ConfigureAwait(false);
                    // If no asset type list comes back, the new asset is left without a type and
                    // without a type-based icon.
                    if (assetTypeList != null)
                    {
                        // The type with Id 9 is marked as selected and assigned; if the list has
                        // no such entry, no type is set.
                        var assetType = assetTypeList.FirstOrDefault(x => x.Id == 9);
                        if (assetType != null)
                        {
                            assetType.Selected = true;
                            Asset.AssetType = assetType;
                            // The icon is found by the type's image key in IconNames; with no
                            // matching key FirstOrDefault yields an empty pair, so Icon becomes
                            // null.
                            var icon = IconNames.FirstOrDefault(x => x.Key == Asset.AssetTypeImage);
                            Icon = icon.Value;
                            SetIcon = true;
                        }
                    }
                    // Apply Default Site on start.
                    var organisationId = await _orgManager.GetDefaultSite();
                    // Besides setting the site, this clears the driver and enables the default
                    // user picker only when the default site id is non-zero.
                    SelectSiteById(organisationId);
                    Asset.FuelType = null;
                    Asset.UnitType = null;
                    // A new asset starts with no fuel or unit type and the default icon colour
                    // key.
                    Asset.IconColour = AssetIcon.DefaultAssetIconColour.Key;
                    NavbarTitle = SharedContext.IsLight ? LanguageResolver.AddVehicle : LanguageResolver.AddAsset;
                    // The dirty state is reset after the defaults are applied, so a new asset is
                    // not dirty until the user edits it.
                    InitAssetDirtyState();
                    IsUnitRegistered = false;
                    // Outside the light context the ManuallyEnterAssetDetails getter returns true
                    // anyway; this field only changes what light users see.
                    ManuallyEnterAssetDetails = true;
                }

                await CheckSubscriptionsAsync();
                SetIcon = true;
                IsLoading = false;
                // Name, RegistrationNo and VinNumber read through Asset, which was replaced at the
                // top of this method, so bound views are told to read them again.
                RaisePropertyChanged(() => Name);
                RaisePropertyChanged(() => RegistrationNo);
                RaisePropertyChanged(()=>VinNumber);
            }
            catch (Exception ex)
            {
                // Any failure during loading is passed to the error handler and the loading state
                // is cleared so the screen is not left in loading mode.
                ErrorHandler.HandleError(ex, true);
                IsLoading = false;
            }
        }

        // Subscription banner in the app
        public override string SubscriptionBannerTopText
        {
            get
            {
                // Arrears and Suspended states take priority over the subscription counts and
                // return their own fixed texts.
                switch (SubscriptionState)
                {
                    case SubscriptionState.Arrears:
                        return LanguageResolver.SubscriptionArrears;

                    case SubscriptionState.Suspended:
                        return LanguageResolver.SubscriptionSuspended;
                }

                var selfInstallAvailable = _subscriptionSummary.TotalSelfInstallSubscriptionAvailableQuantity;
                var tamperProofAvailable = _subscriptionSummary.TotalTamperProofSubscriptionAvailableQuantity;
                var selfInstallValueText = selfInstallAvailable.ToString();
                var tamperProofValueText = tamperProofAvailable.ToString();

                // With 3 self-install and 0 tamper-proof subscriptions this returns the
                // self-install text with "3"; 0 and 2 gives the tamper-proof text with "2"; 3 and
                // 2 gives the combined text; 0 and 0 falls through to the no-subscriptions text.
                if (tamperProofAvailable == 0 && selfInstallAvailable > 0)
                {
                    return string.Format(LanguageResolver.SelfInstallSubscriptions, selfInstallValueText);
                }

                if (selfInstallAvailable == 0 && tamperProofAvailable > 0)
                {
                    return string.Format(LanguageResolver.TamperProofSubscriptions, tamperProofValueText);
                }

                if (tamperProofAvailable > 0 && selfInstallAvailable > 0)
                {
                    return string.Format(LanguageResolver.SelfInstallAndTamperProofSubscriptions, selfInstallValueText, tamperProofValueText);
                }

                return LanguageResolver.NoAvailableSubscriptions;
            }
        }

        public override string SubscriptionBannerBottomText
        {
            get
            {
                switch (SubscriptionState)
                {
                    case SubscriptionState.Arrears:
                    case SubscriptionState.Suspended:
                        // Users who are not the principal are told to contact an administrator,
                        // while the principal user is pointed to the web portal.
                        return UserSettings.SystemUserType != SystemUserType.Principal ? LanguageResolver.SubscriptionContactAdmin : LanguageResolver.SubscriptionNavigateToWeb;
                }
                return _userSettings.SystemUserType != SystemUserType.Principal ? LanguageResolver.ContactAdmin : LanguageResolver.NavigateToWeb;
            }
        }

        /// <summary>
        /// Gets the assetdetails button label.
        /// </summary>
        public string AssetDetailsButtonLabel
        {
            get
            {
                return SharedContext.IsLight ? LanguageResolver.VehicleDetails.ToUpperInvariant() : LanguageResolver.AssetDetails.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Gets the unit activation button label.
        /// </summary>
        public string UnitActivationButtonLabel
        {
            get
            {
                return LanguageResolver.UnitActivation.ToUpperInvariant();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> is asset details selected.
        /// </summary>
        /// <value><c>true</c> if is asset details selected; otherwise, <c>false</c>.</value>
        public bool IsAssetDetailsSelected
        {
            get 
            {
                return _isAssetDetailsSelected; 
            }
            set 
            { 
                // Both tab properties are raised because IsUnitActivationSelected is derived from
                // this value.
                _isAssetDetailsSelected = value;
                RaisePropertyChanged(() => IsAssetDetailsSelected);
                RaisePropertyChanged(() => IsUnitActivationSelected);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> is unit activation selected.
        /// </summary>
        /// <value><c>true</c> if is unit activation selected; otherwise, <c>false</c>.</value>
        public bool IsUnitActivationSelected
        {
            get 
            {
                // The two tabs are mutually exclusive: unit activation is selected exactly when
                // asset details is not.
                return !IsAssetDetailsSelected;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> is unit registered.
        /// </summary>
        /// <value><c>true</c> if is unit registered; otherwise, <c>false</c>.</value>
        public bool IsUnitRegistered
        {
            get 
            {
                return _isUnitRegistered;
            }
            set 
            { 
                // IsRegisteredThresholdUnitType depends on this value, so it is raised as well.
                _isUnitRegistered = value;
                RaisePropertyChanged(() => IsUnitRegistered);
                RaisePropertyChanged(() => IsRegisteredThresholdUnitType);
            }
        }

        public bool IsThresholdUnitType
        {
            get
            {
                return _isThresholdUnitType;
            }
            set
            {
                // IsRegisteredThresholdUnitType depends on this value, so it is raised as well.
                _isThresholdUnitType = value;
                RaisePropertyChanged(() => IsThresholdUnitType);
                RaisePropertyChanged(() => IsRegisteredThresholdUnitType);
            }
        }

        /// <summary>
        /// True only when the unit supports event thresholds and it is registered, so threshold
        /// editing is only offered for a registered threshold unit.
        /// </summary>
        public bool IsRegisteredThresholdUnitType => IsThresholdUnitType && IsUnitRegistered;
        
        public bool AreThresholdsVisible
        {
            get
            {
                return _areThresholdsVisible;
            }
            set
            { 
                _areThresholdsVisible = value;
                RaisePropertyChanged(() => AreThresholdsVisible);
            }
        }

        public bool ManuallyEnterAssetDetails
        {
            get
            {
                // Outside the light context this returns true whatever the stored field holds;
                // only in the light context does the field decide.
                return !SharedContext.IsLight || _manuallyEnterAssetDetails;
            }
            set
            { 
                _manuallyEnterAssetDetails = value;
                RaisePropertyChanged(() => ManuallyEnterAssetDetails);
            }
        }

        /// <summary>
        /// Set by Initialize only when the organisation uses validation values.
        /// </summary>
        public ModelValidation VINNumberValidation
        {
            get;
            set;
        }

        public ModelValidation FleetNumberValidation
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the tracking icon label.
        /// </summary>
        /// <value>The tracking icon label.</value>
        public string TrackingIconLabel => LanguageResolver.TrackingIcon;

        /// <summary>
        /// Gets the asset description label.
        /// </summary>
        public string AssetDescriptionLabel => SharedContext.IsLight ? LanguageResolver.VehicleDescription : LanguageResolver.AssetDescription;

        /// <summary>
        /// Gets the site label.
        /// </summary>
        public string SiteLabel => LanguageResolver.SelectionSite;

        /// <summary>
        /// Gets the default user label.
        /// </summary>
        public string DefaultUserLabel => LanguageResolver.DefaultUser;

        /// <summary>
        /// Gets the asset type label.
        /// </summary>
        public string AssetTypeLabel => SharedContext.IsLight ? LanguageResolver.VehicleType : LanguageResolver.AssetType;

        /// <summary>
        /// Gets the vin number label.
        /// </summary>
        public string VinNumberLabel => LanguageResolver.VinNumber;

        /// <summary>
        /// Gets the decode vin label.
        /// </summary>
        public string DecodeVinLabel => LanguageResolver.DecodeVin;

        /// <summary>
        /// Gets the what is vin label.
        /// </summary>
        public string WhatIsVinLabel => LanguageResolver.WhatIsVin;

        /// <summary>
        /// Gets the manual checkbox image.
        /// </summary>
        public string ManualEntryImage => IsManualEntryChecked ? "ic_checkbox_checked" : "ic_checkbox_unchecked";

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> is manual entry checked.
        /// </summary>
        public bool IsManualEntryChecked { get; set; }

        /// <summary>
        /// Gets the manual entry.
        /// </summary>
        /// <value>The manual entry.</value>
        public string ManualEntry => SharedContext.IsLight ? LanguageResolver.ManualEntryLight : LanguageResolver.ManualEntry;

        /// <summary>
        /// Gets the registration number label.
        /// </summary>
        public string RegistrationNumberLabel => LanguageResolver.RegistrationNumber;

        /// <summary>
        /// Gets the make label.
        /// </summary>
        public string MakeLabel => LanguageResolver.Make;

        /// <summary>
        /// Gets the model label.
        /// </summary>
        public string ModelLabel => LanguageResolver.Model;

        /// <summary>
        /// Gets the year label.
        /// </summary>
        public string YearLabel => LanguageResolver.Year;

        /// <summary>
        /// Gets the fuel type label.
        /// </summary>
        public string FuelTypeLabel => LanguageResolver.FuelType;

        /// <summary>
        /// Gets the target fuel consumption label.
        /// </summary>
        public string TargetFuelConsumptionLabel
        {
            get => targetFuelConsumptionLabel;
            set
            {
                targetFuelConsumptionLabel = value;
                RaisePropertyChanged(() => TargetFuelConsumptionLabel);
            }
        }

        /// <summary>
        /// Gets the asset colour label.
        /// </summary>
        public string AssetColourLabel => LanguageResolver.AssetColour;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> default user enabled.
        /// </summary>
        public bool DefaultUserEnabled
        {
            get { return _defaultUserEnabled; }
            set
            {
                _defaultUserEnabled = value;
                RaisePropertyChanged(() => DefaultUserEnabled);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> set icon.
        /// </summary>
        public bool SetIcon
        {
            get { return _setIcon; }
            set
            {
                _setIcon = value;
                RaisePropertyChanged(() => SetIcon);
            }
        }

        /// <summary>
        /// Gets the odometer label.
        /// </summary>
        public string OdometerLabel => LanguageResolver.Odometer;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> is valid.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:TalsaTix.Fleet.Core.ViewModels.Favourites.Assets.CreateAssetViewModel"/> edit mode.
        /// </summary>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                _editMode = value;
                RaisePropertyChanged(() => EditMode);
            }
        }

        /// <summary>
        /// Gets the config group label.
        /// </summary>
        public string ConfigGroupLabel => LanguageResolver.ConfigGroup;

        /// <summary>
        /// Gets the country label.
        /// </summary>
        public string CountryLabel => LanguageResolver.Country;

        /// <summary>
        /// Gets the fleet number label.
        /// </summary>
        public string FleetNumberLabel => LanguageResolver.FleetNumber;

        /// <summary>
        /// Gets the engine number label.
        /// </summary>
        public string EngineNumberLabel => LanguageResolver.EngineNumber;

        /// <summary>
        /// Gets the asset identifier label.
        /// </summary>
        public string AssetIdLabel => LanguageResolver.AssetId;

        /// <summary>
        /// Gets the asset identifier help.
        /// </summary>
        public string AssetIdHelp => LanguageResolver.AssetIdHelp;

        /// <summary>
        /// Gets the additional mobile device label.
        /// </summary>
        public string AdditionalMobileDeviceLabel => LanguageResolver.AdditionalMobileDevice;

        /// <summary>
        /// Gets the talsatix account number label.
        /// </summary>
        public string TalsatixAccountNumberLabel => LanguageResolver.TalsatixAccountNumber;

        /// <summary>
        /// Gets the notes label.
        /// </summary>
        public string NotesLabel => LanguageResolver.Notes;

        /// <summary>
        /// Gets the imei number label.
        /// </summary>
        public string ImeiNumberLabel => LanguageResolver.ImeiNumber;

        /// <summary>
        /// Gets the configure event thresholds label.
        /// </summary>
        public string ConfigureEventThresholdsLabel => LanguageResolver.ConfigureEventsThresholds;

        /// <summary>
        /// When Asset has not yet been created, the unit part is empty and the label reads like
        /// "Speeding ()" with the localized text.
        /// </summary>
        public string SpeedingFixedLabel => string.Format("{0} ({1})", LanguageResolver.SpeedingFixed, Asset?.OverspeedingUnit);

        public string HarshBrakingLabel => string.Format("{0} ({1})", LanguageResolver.HarshBraking, Asset?.HarshBrakingUnit); 

        public string HarshAccelerationLabel => string.Format("{0} ({1})", LanguageResolver.HarshAcceleration, Asset?.HarshAccelerationUnit);

        public string RevertThresholdsLabel => LanguageResolver.RevertThresholds;

        /// <summary>
        /// Recomputed on every read by running the IMEI validator; the Imei setter raises it so
        /// bound views refresh.
        /// </summary>
        public bool IsVaildImei => CheckIsVaildImei();

        public bool AssetIdEnabled
        { 
            get { return _assetIdEnabled; } 
            // SetProperty only raises a change notification when the value actually differs.
            set { SetProperty(ref _assetIdEnabled, value); }
        }

        public string? OriginalRegNumber
        {
            get { return _originalRegNumber; }
            set { SetProperty(ref _originalRegNumber, value); }
        }

        /// <summary>
        /// SiteId and the other wrapper properties below write straight through to Asset and then
        /// validate just that property, so errors appear as the user edits.
        /// </summary>
        public long SiteId
        {
            get => Asset.SiteId;
            set
            {
                Asset.SiteId = value;
                RaisePropertyChanged(nameof(SiteId));
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(SiteId));
            }
        }

        public long DriverId
        {
            get => Asset.DriverId;
            set
            {
                Asset.DriverId = value;
                RaisePropertyChanged(nameof(DriverId));
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(DriverId));
            }
        }

        /// <summary>
        /// The nullable wrapper lets a new asset have no type until one is chosen.
        /// </summary>
        public AssetTypeEntity? AssetType
        {
            get => Asset.AssetType;
            set
            {
                Asset.AssetType = value;
                RaisePropertyChanged(() => AssetType);
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(AssetType));
            }
        }

        public string? Name
        {
            get => Asset.Name;
            set
            {
                Asset.Name = value;
                RaisePropertyChanged(() => Name);
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(Name));
            }
        }

        public string? Icon
        {
            get => Asset.Icon;
            set
            {
                Asset.Icon = value;
                RaisePropertyChanged(() => Icon);
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(Icon));
            }
        }

        /// <summary>
        /// The IMEI is validated with false as the flag, unlike the other properties, and
        /// IsVaildImei is raised so the registration controls can refresh.
        /// </summary>
        public string? Imei
        {
            get => Asset.Imei;
            set
            {
                Asset.Imei = value;
                RaisePropertyChanged(() => Imei);
                RaisePropertyChanged(() => IsVaildImei);
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, false, nameof(Imei));
            }
        }

        /// <summary>
        /// Validation of the registration number runs on a background task, so the setter returns
        /// before the validation result is known.
        /// </summary>
        public string? RegistrationNo
        {
            get => Asset?.RegistrationNo;
            set
            {
                Asset.RegistrationNo = value;
                RaisePropertyChanged(() => RegistrationNo);
                Task.Run(async () => await this.ValidateChangeAsync<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(RegistrationNo)));
            }
        }

        public string? VinNumber
        {
            get => Asset?.VinNumber;
            set
            {
                Asset.VinNumber = value;
                RaisePropertyChanged(() => VinNumber);
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(VinNumber));
            }
        }

        public bool HasNoAvailableSubscriptions
        {
            get => _hasNoAvailableSubscriptions;
            set
            {
                _hasNoAvailableSubscriptions = value;
                RaisePropertyChanged(nameof(HasNoAvailableSubscriptions));
            }
        }
        /// <summary>
        /// Derived from HasNoAvailableSubscriptions and not stored separately.
        /// </summary>
        public bool HasAvailableSubscriptions => !HasNoAvailableSubscriptions;

        public string? FleetNumber
        {
            get => Asset?.FleetNumber;
            set
            {
                Asset.FleetNumber = value;
                RaisePropertyChanged(()=>FleetNumber);
                this.ValidateChange<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(FleetNumber));
            }
        }

        public bool UseValidationValues
        {
            get => useValidationValues;
            set
            {
                SetProperty(ref useValidationValues, value);
            }
        }

        #endregion

        #region Command

        private MvxCommand<object>? _cameraOptionsCommand;
        /// <summary>
        /// The command is built on first access and reused afterwards.
        /// </summary>
        public MvxCommand<object>? CameraOptionsCommand => _cameraOptionsCommand != null ? _cameraOptionsCommand : (_cameraOptionsCommand = new MvxCommand<object>(ShowCameraOptions));

        private List<KeyValuePair<string, string>>? _iconNames;
        /// <summary>
        /// The icon list is built once, on first use, for the light or full context that is current
        /// at that moment.
        /// </summary>
        private List<KeyValuePair<string, string>> IconNames => _iconNames != null ? _iconNames : (_iconNames = AssetIcon.IconNames(SharedContext.IsLight));

        /// <summary>
        /// Builds a popup menu that maps each label to an action; each action starts its picture
        /// work on a background task so the popup callback returns at once.
        /// </summary>
        private void ShowCameraOptions(object sender)
        {
            var imageMenu = new Dictionary<string, Action>
            {
                {
                    LanguageResolver.TakePhoto,
                    () => {
                        Task.Run(async () => await TakePictureAsync(sender));
                    }
                },
                {
                    LanguageResolver.ChoosePhoto,
                    () => {
                        Task.Run(async () => await ChoosePictureFromLibraryAsync(sender));
                    }
                }
            };

            // If an image is available, then give option to delete it
            if (Asset.SelectedAssetImage.Length > 0 || !string.IsNullOrWhiteSpace(Asset.ImageUrl))
            { 
                // Delete is offered only when there is an image, either freshly picked bytes or a
                // saved URL, and it has not already been marked for deletion.
                if (!Asset.IsDeletedAssetImage)
                {
                    imageMenu.Add(
                        LanguageResolver.DeletePhoto,
                        () => {
                            Task.Run(DeleteSelectedAssetImageAsync);
                    });
                }
            }

            _dropDown.ShowPopup(imageMenu, sender);
        }

        private async Task DeleteSelectedAssetImageAsync()
        {
            // After confirmation the delete flag is set only when a saved URL exists: a picked but
            // unsaved image is just discarded, while a saved one is flagged so SaveAssetAsync
            // sends a null image to remove it.
            if (await UserInteraction.ConfirmAsync(LanguageResolver.DeletePhotoConfirmMessage, string.Empty, LanguageResolver.Delete, LanguageResolver.Cancel).ConfigureAwait(false))
            {
                // If there is no image, set flag to false
                Asset.IsDeletedAssetImage = !string.IsNullOrEmpty(Asset.ImageUrl);
                Asset.SelectedAssetImage = new byte[0];
            }
        }

        private async Task TakePictureAsync(object sender)
        {
            var assetImage = await _pictureChooser.TakePictureAsync(sender).ConfigureAwait(false);
            // An empty result leaves any previously picked image in place.
            if (assetImage.Length > 0)
            {
                Asset.SelectedAssetImage = assetImage;
            }
        }

        private async Task ChoosePictureFromLibraryAsync(object sender)
        {
            var assetImage = await _pictureChooser.ChoosePictureFromLibraryAsync(sender).ConfigureAwait(false);
            // An empty result leaves any previously picked image in place.
            if (assetImage.Length > 0)
            {
                Asset.SelectedAssetImage = assetImage;
            }
        }

        private MvxAsyncCommand? _assetDetailsCommand;
        /// <summary>
        /// Selecting the asset details tab is all this command does.
        /// </summary>
        public ICommand AssetDetailsCommand => _assetDetailsCommand = _assetDetailsCommand ?? new MvxAsyncCommand(DoAssetDetails);

        private async Task DoAssetDetails()
        {
            IsAssetDetailsSelected = true;
        }

        public ICommand UnitActivationCommand => _unitActivationCommand = _unitActivationCommand ?? new MvxCommand(DoUnitActivation);

        private MvxCommand? _unitActivationCommand;

        public ICommand ManuallyEnterAssetDetailsCommand => _manuallyEnterAssetDetailsCommand = _manuallyEnterAssetDetailsCommand ?? new MvxCommand(EnterAssetDetailsManually);

        private MvxCommand? _manuallyEnterAssetDetailsCommand;

        public ICommand? DecodeVinCommand => _decodeVinCommand = _decodeVinCommand ?? new MvxAsyncCommand(DecodeVinAsync);

        private MvxAsyncCommand? _decodeVinCommand;

        /// <summary>
        /// Looks up make, model and year for the entered VIN; manual entry is switched off during
        /// the lookup, and if nothing is found the user is alerted, manual entry is switched back
        /// on and the three fields are cleared.
        /// </summary>
        private async Task DecodeVinAsync()
        {
            IsLoading = true;
            ManuallyEnterAssetDetails = false;
            UserInteraction.Vibrate();
            ModelAssetVinDetails vinDetails = await _assetManager.GetAssetVinDetailsAsync(Asset.VinNumber);
            if(vinDetails != null)
            {
                Asset.Make = vinDetails.Make;
                Asset.Model = vinDetails.Model;
                Asset.Year = vinDetails.Year;
            } 
            else
            {
                _userInteraction.Alert(LanguageResolver.VinNotFoundTextError, null, LanguageResolver.VinNotFoundHeadingError, LanguageResolver.Ok);
                ManuallyEnterAssetDetails = true;
                Asset.Make = null;
                Asset.Model = null;
                Asset.Year = null;
            }
            // The loading flag is cleared here after either outcome of the lookup.
            IsLoading = false;
        }

        public IMvxCommand SpeedFixedInfoCommand => _speedFixedInfoCommand = _speedFixedInfoCommand ?? new MvxCommand(ShowSpeedFixedInfo);

        private IMvxCommand _speedFixedInfoCommand;

        public IMvxCommand HarshBrakingInfoCommand => _harshBrakingInfoCommand = _harshBrakingInfoCommand ?? new MvxCommand(ShowHarshBrakingInfo);

        private IMvxCommand _harshBrakingInfoCommand;

        public IMvxCommand HarshAccelerationInfoCommand => _harshAccelerationInfoCommand = _harshAccelerationInfoCommand ?? new MvxCommand(ShowHarshAccelerationInfo);

        private IMvxCommand _harshAccelerationInfoCommand;

        private void ShowSpeedFixedInfo()
        {
            // Unlike the two alerts below, this title includes the speed unit in parentheses.
            _userInteraction.Alert(LanguageResolver.SpeedFixedInfoMessage, null, string.Format("{0} ({1})", LanguageResolver.SpeedingFixed, Asset?.OverspeedingUnit), LanguageResolver.Ok);
        }

        private void ShowHarshBrakingInfo()
        {
            _userInteraction.Alert(LanguageResolver.HarshBrakingInfoMessage, null, LanguageResolver.HarshBraking, LanguageResolver.Ok);
        }

        private void ShowHarshAccelerationInfo()
        {
            _userInteraction.Alert(LanguageResolver.HarshAccelerationInfoMessage, null, LanguageResolver.HarshAcceleration, LanguageResolver.Ok);
        }

        private void EnterAssetDetailsManually()
        {
            UserInteraction.Vibrate();
            // The toggle flips the stored field rather than the getter's result, so outside the
            // light context the field still alternates even though the getter keeps returning
            // true.
            ManuallyEnterAssetDetails = !_manuallyEnterAssetDetails;
        }

        private void DoUnitActivation()
        {
            // Unit activation needs an asset that already exists, so it is only reachable in edit
            // mode with a non-zero asset id; otherwise the user is told to save the asset or
            // vehicle first.
            if(EditMode && Asset?.AssetId != 0)
            {
                IsAssetDetailsSelected = false; 
            }
            else
            {
                _userInteraction.Alert(SharedContext.IsLight ? LanguageResolver.UnitActivationRequiresVehicle : LanguageResolver.UnitActivationRequiresAsset, null, string.Empty, LanguageResolver.Ok);
            }
        }

        public ICommand ConfigureEventThresholdsCommand => _configureEventThresholds = _configureEventThresholds ?? new MvxCommand(DoEventThresholds);

        private MvxCommand? _configureEventThresholds;

        private void DoEventThresholds()
        {
            // Shows or hides the event thresholds section.
            AreThresholdsVisible = !_areThresholdsVisible;
        }

        public ICommand ValidateRegistrationNumberCommand => _validateRegistrationNumberCommand = _validateRegistrationNumberCommand ?? new MvxAsyncCommand<bool>(ValidateRegistrationNumberAsync);

        private MvxAsyncCommand<bool>? _validateRegistrationNumberCommand;

        /// <summary>
        /// The registration number is validated asynchronously only when the field loses focus.
        /// </summary>
        private async Task ValidateRegistrationNumberAsync(bool hasFocus)
        {
            if(!hasFocus)
            {
                await this.ValidateChangeAsync<CreateAssetViewModel, CreateAssetValidator>(_validateRequest, this, true, nameof(RegistrationNo));
            }
        }

        public ICommand TrackingIconCommand => _trackingIconCommand = _trackingIconCommand ?? new MvxAsyncCommand(SetTrackingIconAsync);

        private MvxAsyncCommand? _trackingIconCommand;

        private async Task SetTrackingIconAsync()
        {
            // The current icon and colour are passed to the picker, and the choice comes back
            // through TrackingIconSelectedMessage.
            var parameters = (Asset.Icon, Asset.IconColour);
            await NavigationService.Navigate<TrackingIconViewModel, (string,string)>(parameters);
        }

        public ICommand SiteCommand => _siteCommand = _siteCommand ?? new MvxAsyncCommand(SetSiteAsync);

        private MvxAsyncCommand? _siteCommand;

        private Task SetSiteAsync()
        {
            // The picker receives the current site in a list plus the edit mode flag, and the
            // choice comes back through SiteSelectedMessage.
            var parameter = new List<long> { Asset.SiteId };
            return NavigationService.Navigate<CreateAssetSiteSelectionViewModel, (List<long>, bool)>((parameter, EditMode));
        }

        public ICommand DefaultUserCommand => _defaultUserCommand = _defaultUserCommand ?? new MvxAsyncCommand(SetDefaultUserAsync);

        private MvxAsyncCommand? _defaultUserCommand;

        private async Task SetDefaultUserAsync()
        {
            // Nothing happens when no site is chosen, since the default user list depends on the
            // site.
            if (DefaultUserEnabled)
            {
                // This view model itself is the navigation parameter, and the chosen driver comes
                // back through DefaultUserSelectedMessage.
                await NavigationService.Navigate<DefaultUserSelectionViewModel, CreateAssetViewModel>(this);
            }
        }

        public ICommand AssetTypeCommand => _assetTypeCommand = _assetTypeCommand ?? new MvxAsyncCommand(SetAssetTypeAsync);

        private MvxAsyncCommand? _assetTypeCommand;

        private async Task SetAssetTypeAsync()
        {
            // The picker gets the current type id, or 0 when none is set, and returns the chosen
            // AssetTypeEntity; a null result leaves the type unchanged.
            var assetType = await NavigationService.Navigate<AssetTypeSelectionViewModel, int, AssetTypeEntity>(Asset.AssetType?.Id ?? 0).ConfigureAwait(false);
            if (assetType != null)
            {
                AssetType = assetType;
                Asset.AssetTypeName = assetType.Name;
                // Changing the type replaces the icon with the one matching the new type's image
                // key, overriding any tracking icon picked earlier.
                var iconName = IconNames.FirstOrDefault(x => x.Key == Asset.AssetTypeImage);
                Icon = iconName.Value;
                SetIcon = true;
            }
        }

        public ICommand ManualEntryCommand => _manualEntryCommand = _manualEntryCommand ?? new MvxCommand(DoManualEntry);

        private MvxCommand? _manualEntryCommand;

        private void DoManualEntry()
        {
            // ManualEntryImage is computed from this flag, so its change is raised explicitly.
            IsManualEntryChecked = !IsManualEntryChecked;
            RaisePropertyChanged(() => ManualEntryImage);
        }

        public IMvxAsyncCommand FuelTypeCommad => _fuelTypeCommand = _fuelTypeCommand ?? new MvxAsyncCommand(SetFuelTypeAsync);

        private MvxAsyncCommand? _fuelTypeCommand;

        private async Task SetFuelTypeAsync()
        {
            // The current fuel type id is passed, and the choice comes back through
            // FuelTypeSelectedMessage.
            await NavigationService.Navigate<FuelTypeSelectionViewModel, int?>(Asset.FuelType?.Id);
        }

        public ICommand RegisterUnitCommand => _registerUnitCommand = _registerUnitCommand ?? new MvxAsyncCommand(RegisterUnitAsync);

        private MvxAsyncCommand? _registerUnitCommand;

        /// <summary>
        /// Toggles unit registration: it does nothing while loading, deregisters after confirmation
        /// when a unit is registered, and otherwise validates the whole form and asks the user to
        /// confirm the IMEI before registering.
        /// </summary>
        private async Task RegisterUnitAsync()
        {
            if (IsLoading)
                return;
            if (IsUnitRegistered)
            {
                if (await _userInteraction.ConfirmAsync(LanguageResolver.UnitDeregisterMessage, LanguageResolver.UnitDeregisterTitle, LanguageResolver.Yes, LanguageResolver.No).ConfigureAwait(false))
                {
                    IsLoading = true;
                    var result = await _assetManager.DeleteAssetDeviceAsync(Asset.AssetId).ConfigureAwait(false);
                    IsLoading = false;
                    if (result)
                    {
                        IsUnitRegistered = false;
                        AreThresholdsVisible = false;
                        // On a successful deregistration the unit fields are reset and the
                        // threshold section hidden, and Imei is raised because Asset.Imei was
                        // written directly rather than through the property.
                        Asset.Imei = string.Empty;     
                        Asset.UnitType = null;
                        Asset.IsCommissioned = false;
                        RaisePropertyChanged(()=>Imei);
                        // Clearing the device dirty flag stops a later save from trying to save
                        // device settings for a unit that is no longer registered.
                        Asset.IsAssetDeviceDirty = false;
                        await _assetManager.InvalidateAsset(Asset.Map<AssetEntity>(), null);
                        _userInteraction.ToastAlert(LanguageResolver.UnitDeregisterSuccess, 4000);
                    }
                    else
                    {
                        _userInteraction.ToastErrorAlert(LanguageResolver.UnitDeregisterError, 4000);
                    }
                }
            }
            else if (ValidateInputs())
            {
                // The confirmation message shows the IMEI the user is about to register.
                if (await _userInteraction.ConfirmAsync(string.Format(LanguageResolver.ConfirmMessage, Asset.Imei), string.Empty, LanguageResolver.Confirm, LanguageResolver.Cancel))
                {
                    IsLoading = true;
                    // A new registration is sent with default event thresholds; custom thresholds
                    // are only sent later through SaveAssetDeviceAsync.
                    var assetDevice = new AssetDeviceDetailEntity
                    {
                        Id = Asset.AssetId,
                        ImeiNumber = Asset.Imei,
                        Odometer = Asset.Odometer,
                        UsingDefaultEventThresholds = true
                    };

                    var statusResult = await _assetManager.SaveAssetDeviceDetailAsync(assetDevice).ConfigureAwait(false);
                    switch (statusResult)
                    {
                        // On failure the organisation's subscriptions are checked for arrears
                        // first and then for suspension; only one specific alert is shown, and
                        // hasBeenChecked makes the generic error appear only when neither applies.
                        case MobileDeviceRegistrationStatus.Failure:
                        case MobileDeviceRegistrationStatus.IoTError:
                        {
                            var hasIntrayrearsSubscription = 
                                await _subscriptionManager.HasAnySubscriptionByOrgIdAndStateAsync(SubscriptionState.Arrears);
                            var hasBeenChecked = false;
                            if (hasIntrayrearsSubscription)
                            {
                                hasBeenChecked = true;
                                _userInteraction.Alert(LanguageResolver.UnitRegisterArrearsError, null, string.Empty, LanguageResolver.Ok);
                            }
                            else if (await _subscriptionManager.HasAnySubscriptionByOrgIdAndStateAsync(SubscriptionState.Suspended))
                            {
                                hasBeenChecked = true;
                                _userInteraction.Alert(LanguageResolver.UnitRegisterSuspendedError, null, string.Empty, LanguageResolver.Ok);
                            }

                            if (!hasBeenChecked)
                            {
                                _userInteraction.Alert(LanguageResolver.UnitRegisterError, null, string.Empty, LanguageResolver.Ok);
                            }
                            break;
                        }
                        case MobileDeviceRegistrationStatus.Success:
                            IsUnitRegistered = true;
                            _userInteraction.ToastAlert(LanguageResolver.UnitRegisterSuccess, 4000);
                            break;
                        case MobileDeviceRegistrationStatus.AlreadyExist:
                            _userInteraction.Alert(LanguageResolver.UnitRegisterAlreadyInUse, null, string.Empty, LanguageResolver.Ok);
                            break;
                        case MobileDeviceRegistrationStatus.NotFound:
                            _userInteraction.Alert(LanguageResolver.UnitRegisterNotFound, null, string.Empty, LanguageResolver.Ok);
                            break;
                    }

                    // After a successful registration the device details are reloaded so IMEI,
                    // thresholds and unit type match the server, and the asset is marked
                    // commissioned with no pending device changes.
                    if (statusResult == MobileDeviceRegistrationStatus.Success)
                    {
                        await GetAssetDeviceDetailsAsync(Asset.Odometer).ConfigureAwait(false);
                        Asset.IsAssetDeviceDirty = false;
                        Asset.IsCommissioned = true;
                        await _assetManager.InvalidateAsset(Asset.Map<AssetEntity>(), null);
                    }
                    IsLoading = false;
                }
            }
        }

        private MvxAsyncCommand? _saveCommand;
        /// <summary>
        /// The save command can only execute while the asset has unsaved changes and no load or
        /// save is in progress.
        /// </summary>
        public IMvxAsyncCommand SaveCommand => _saveCommand = _saveCommand ?? new MvxAsyncCommand(DoSaveAsync, () => Asset.IsDirty && !IsLoading);

        /// <summary>
        /// Validates the whole form first; the asset details and the device settings are then saved
        /// as separate steps, and each success flag starts true so a part with no changes counts as
        /// successful.
        /// </summary>
        private async Task DoSaveAsync()
        {
            IsLoading = true;
            if (ValidateInputs())
            {
                IsValid = true;
                var isAssetSaveSuccess = true;
                var isAssetDeviceSaveSuccess = true;
                var hasDisplayRegisterUnitNote = false;

                // The asset details are only sent when they have changed.
                if (Asset.IsAssetDirty)
                {
                    isAssetSaveSuccess = await SaveAssetAsync().ConfigureAwait(false);
                    if(isAssetSaveSuccess)
                    {
                        // When SaveAssetAsync re-ran Initialize for a new asset, this clears the
                        // dirty flag on the freshly loaded Asset.
                        Asset.IsDirty = false;
                    }
                }

                if (Asset.IsAssetDeviceDirty)
                {
                    // Device settings can only be saved for a commissioned unit; otherwise the
                    // user is told to register the unit first and that alert replaces the generic
                    // failure toast.
                    if (Asset.IsCommissioned)
                    {
                        isAssetDeviceSaveSuccess = await SaveAssetDeviceAsync().ConfigureAwait(false);
                    }
                    else
                    {
                        _userInteraction.Alert(LanguageResolver.RegisterDeviceFirstMessage, null, LanguageResolver.RegisterDeviceTitle, LanguageResolver.Ok);
                        isAssetDeviceSaveSuccess = false;
                        hasDisplayRegisterUnitNote = true;
                    }
                }

                if (isAssetSaveSuccess && isAssetDeviceSaveSuccess)
                {
                    _userInteraction.ToastAlert(SharedContext.IsLight ? LanguageResolver.SaveVehicleSuccess : LanguageResolver.SaveAssetSuccess, 4000);
                    // The flag asks the map to reload its assets the next time it loads.
                    _assetManager.RefreshAssets = true; // Refresh Map Assets for the next map reload

                    // Check if we have subscriptions
                    var showSubscriptionConfirm = Permissions[CorePermissions.CanActivateUnit.Id] && !Asset.IsCommissioned;
                    if (showSubscriptionConfirm)
                    {
                        showSubscriptionConfirm = await _subscriptionManager.HasAvailableSubscriptionsAsync().ConfigureAwait(false);
                    }

                    if (showSubscriptionConfirm)
                    {
                        if (await _userInteraction.ConfirmAsync(LanguageResolver.RegisterDeviceMessage, LanguageResolver.RegisterDeviceTitle, LanguageResolver.Yes, LanguageResolver.No).ConfigureAwait(false))
                        {
                            IsAssetDetailsSelected = false;
                        }
                        else
                        {
                            await NavigationService.Close(this, Asset).ConfigureAwait(false);
                        }
                    }
                    else
                    {
                        await NavigationService.Close(this, Asset).ConfigureAwait(false);
                    }
                }
                else
                {
                    // When the register-first alert has already been shown, no second failure
                    // toast is added.
                    if (!hasDisplayRegisterUnitNote)
                    {
                        _userInteraction.ToastErrorAlert(SharedContext.IsLight ? LanguageResolver.SaveVehicleFailed : LanguageResolver.SaveAssetFailed, 4000);
                    }
                }
            }
            else
            {
                // A failed validation sets IsValid to false and saves nothing.
                IsValid = false;
            }
            IsLoading = false;
        }

        public ICommand ConfigGroupCommand => _configGroupCommand = _configGroupCommand ?? new MvxAsyncCommand(SetConfigGroupAsync);

        private MvxAsyncCommand? _configGroupCommand;

        private Task SetConfigGroupAsync()
        {
            // The current config group id is passed, and the choice comes back through
            // ConfigGroupSelectedMessage.
            return NavigationService.Navigate<ConfigGroupViewModel, string>(Asset.ConfigGroup?.Id);
        }

        public IMvxAsyncCommand? ScanIMEINumberCommand => _scanIMEINumberCommand = _scanIMEINumberCommand ?? new MvxAsyncCommand(ScanIMEINumberAsync);

        private MvxAsyncCommand? _scanIMEINumberCommand;

        private async Task ScanIMEINumberAsync()
        {
            // Camera permission is requested with rationale and settings texts, and scanning only
            // starts when the camera permission is authorized.
            var result = await _userInteraction.CheckPermission(PermissionRequest.NewRequest(Plugin.Permissions.Abstractions.Permission.Camera,
                                                            LanguageResolver.CameraPermissionRationale,
                                                            LanguageResolver.CameraPermissionSettings)).ConfigureAwait(false);

            if (result[Plugin.Permissions.Abstractions.Permission.Camera] == PermissionResponse.Authorized)
            {
                // A non-empty scan result is assigned through the Imei property so validation and
                // IsVaildImei update.
                var barcodeResult = await _barcodeScanner.ScanContinuouslyAsync(15).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(barcodeResult))
                {
                    Imei = barcodeResult;
                }
            }
        }

        public ICommand CountryCommand => _countryCommand = _countryCommand ?? new MvxAsyncCommand(SetCountryAsync);

        private MvxAsyncCommand? _countryCommand;

        private async Task SetCountryAsync()
        {
            // A null result from the country picker keeps the current country.
            var result = await NavigationService.Navigate<CountryViewModel, string, CountryEntity?>(Asset.Country?.Id).ConfigureAwait(false);
            if (result != null)
            {
                Asset.Country = result;
            }
        }

        public ICommand RevertThresholdsCommand => _revertThresholdsCommand = _revertThresholdsCommand ?? new MvxCommand(RevertThresholds);

        private MvxCommand? _revertThresholdsCommand;

        private void RevertThresholds()
        {
            // Restores the thresholds to the defaults that GetAssetDeviceDetailsAsync stored on
            // Asset.
            Asset.RevertThresholdsToDefault();
        }

        #endregion

        #region Private

        /// <summary>
        /// Loads the registered device for Asset.AssetId, sets the IMEI through the Imei property,
        /// keeps the given odometer, loads event thresholds when the device supports them and
        /// finally matches the unit type.
        /// </summary>
        private async Task GetAssetDeviceDetailsAsync(ModelOdometerEntity modelOdometer)
        {
            var assetDevice = await _assetManager.GetAssetDeviceDetailByIdAsync(Asset.AssetId).ConfigureAwait(false);

            Imei = assetDevice.ImeiNumber;
            Asset.Odometer = modelOdometer;

            // The threshold controls follow whether the device supports event thresholds.
            IsThresholdUnitType = assetDevice.HasEventThresholds;
            if (assetDevice.HasEventThresholds)
            {
                var assetDefaults = await _assetManager.GetAssetDeviceEventThresholdDefaultsByIdAsync(Asset.AssetId).ConfigureAwait(false);
                if (assetDefaults != null)
                {
                    // The defaults are stored and applied first, then each threshold value and
                    // unit is taken from the device where it has one and from the defaults
                    // otherwise; for a device with its own speeding limit but no braking limit,
                    // Overspeeding gets the device value and HarshBraking the default.
                    Asset.Thresholds = assetDefaults;
                    Asset.HarshAccelerationDefault = assetDefaults.HarshAcceleration?.Value;
                    Asset.HarshBrakingDefault = assetDefaults.HarshBraking?.Value;
                    Asset.OverspeedingDefault = assetDefaults.Speeding?.Value;
                    Asset.RevertThresholdsToDefault();
                    Asset.Overspeeding = assetDevice.EventThresholds?.Speeding?.Value ?? assetDefaults.Speeding?.Value;
                    Asset.HarshBraking = assetDevice.EventThresholds?.HarshBraking?.Value ?? assetDefaults.HarshBraking?.Value;
                    Asset.HarshAcceleration = assetDevice.EventThresholds?.HarshAcceleration?.Value ?? assetDefaults.HarshAcceleration?.Value;
                    Asset.OverspeedingUnit = assetDevice.EventThresholds?.Speeding?.Unit ?? assetDefaults.Speeding?.Unit;
                    Asset.HarshBrakingUnit = assetDevice.EventThresholds?.HarshBraking?.Unit ?? assetDefaults.HarshBraking?.Unit;
                    Asset.HarshAccelerationUnit = assetDevice.EventThresholds?.HarshAcceleration?.Unit ?? assetDefaults.HarshAcceleration?.Unit;
                }
            }
            var unitTypes = await _assetManager.FetchUnitTypesAsync().ConfigureAwait(false);
            // The unit type is the one whose MobileDeviceId matches the device, or null when none
            // does.
            Asset.UnitType = unitTypes.FirstOrDefault(x => x.MobileDeviceId == assetDevice.MobileDeviceId);
        }

        /// <summary>
        /// Saves the asset details and any image change and reports success only when the asset
        /// came back with a non-zero id and, if image work was needed, that work returned a URL.
        /// </summary>
        private async Task<bool> SaveAssetAsync()
        {
            // The target consumption is sent as the entered value with the fixed unit string
            // "l/100km".
            Asset.TargetFuelConsumption = new ModelConsumption { Value = Asset.TargetFuelConsumptionValue, Unit = "l/100km" };

            var asset = Asset.Map<AssetEntity>();
            asset.Id = Asset.AssetId;
            // The asset is saved under the currently selected organisation.
            asset.OrgId = (await _orgManager.LoadSelectedOrganisation()).Id;

            asset.HasImage = hasImage(Asset);

            if (!string.IsNullOrWhiteSpace(Asset.AssetIdText))
            {
                // The asset id text is parsed as a short; Initialize sets it to "0" when the asset
                // had no FmVehicleId.
                asset.FmVehicleId = short.Parse(Asset.AssetIdText);
            }

            // When manual entry is checked, a hyphen is put in front of the VIN held on Asset, so
            // "ABC" becomes "-ABC".
            if (IsManualEntryChecked && !string.IsNullOrWhiteSpace(Asset.VinNumber))
            {
                Asset.VinNumber = Asset.VinNumber.Insert(0, "-");
            }
            // The returned id is the asset's id after saving, and 0 is treated as a failed save
            // below.
            var newAssetId = await _assetManager.SaveAsset(asset).ConfigureAwait(false);
            var isSavingImage = false;
            string imageUrl = null;

            // if edit mode and image byte uploaded, replacing or adding a new image
            if (Asset.SelectedAssetImage.Length > 0)
            {
                isSavingImage = true;
                imageUrl = await _assetManager.SaveAssetImageAsync(Asset.SelectedAssetImage, newAssetId).ConfigureAwait(false);
                Asset.ImageUrl = imageUrl;
            }
                      
            // if edit mode and asset has image and image byte is empty and IsDeletedAssetImage is true, delete the image
            else if (!string.IsNullOrWhiteSpace(asset.ImageUrl) && Asset.SelectedAssetImage.Length == 0 && Asset.IsDeletedAssetImage)
            {
                isSavingImage = true;
                imageUrl = await _assetManager.SaveAssetImageAsync(null, newAssetId).ConfigureAwait(false);
                Asset.ImageUrl = null; // imageurl null is the image is deleted && return empty string == null
            }

            // With id 42 and no image work this is true; with id 42 and an upload that returned
            // null it is false; with id 0 it is false whatever happened to the image.
            var saveSuccess = newAssetId != 0 && (!isSavingImage || imageUrl != null);
            if (saveSuccess)
            {
                // The image cache entry for the asset's URL is removed so a replaced image is not
                // served from the cache.
                if (imageUrl != null && asset.ImageUrl != null)
                {
                    // Invalidate the cache so there is no issue with overwritten entries
                    await ImageService.Instance.InvalidateCacheEntryAsync(asset.ImageUrl, FFImageLoading.Cache.CacheType.All);
                }

                // The saved asset is marked selected and given the chosen default driver before
                // the local copy is updated.
                asset.Selected = true;
                asset.Id = newAssetId;
                asset.DefaultDriverId = DriverId;
                await _assetManager.UpdateAsset(asset).ConfigureAwait(false);

                var selectedsAssetCount = await _assetManager.GetSelectedAssetCount().ConfigureAwait(false);
                var mapParameters = new MapParameter
                {
                    MapContentType = MapContentType.Asset
                };

                // The map, the assets favourites list and the selections are told to refresh so
                // they show the saved asset.
                Messenger.Publish(new MapRefreshMessage(mapParameters, false, false, false, true, false));
                Messenger.Publish(new RefreshFavouriteMessage(typeof(AssetsViewModel), false));
                Messenger.Publish(new SelectionsChangeMessage(this, string.Empty));
                // With 100 selected assets the max flag is cleared; with 101 clustering is forced
                // on and the max flag is set.
                if (selectedsAssetCount <= 100)
                {
                    _userSettings.MaxAssetsSelected = false;
                }
                else
                {
                    _userSettings.Clustering = true; // Force a max cluster view
                    _userSettings.MaxAssetsSelected = true;
                }
                await _assetManager.UpdateAssetList(false);
                // After creating a new asset the screen re-prepares with the new id and reruns
                // Initialize, so it continues in edit mode for that asset with a freshly loaded
                // Asset.
                if (!EditMode)
                {
                    Prepare((newAssetId, false));
                    await Initialize().ConfigureAwait(false);
                }
            }

            return saveSuccess;
        }

        /// <summary>
        /// True when there is a picked image or a saved URL that is not marked for deletion; the
        /// check reads the Asset property rather than the parameter.
        /// </summary>
        private bool hasImage(AssetViewModel asset)
        {
            if(Asset.SelectedAssetImage.Length > 0 || !string.IsNullOrEmpty(Asset.ImageUrl))
            {
                if (!Asset.IsDeletedAssetImage)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the device settings for a commissioned unit: IMEI, unit type, config group and
        /// odometer, with the chosen config group id parsed as a long or the unit type's own group
        /// when none is chosen; it reads Asset.UnitType, which GetAssetDeviceDetailsAsync sets.
        /// </summary>
        private async Task<bool> SaveAssetDeviceAsync()
        {
            UserInteraction.Vibrate();
            var assetDevice = new AssetDeviceDetailEntity
            {
                Id = Asset.AssetId,
                ImeiNumber = Asset.Imei,
                MobileDeviceId = Asset.UnitType.MobileDeviceId,
                ConfigGroupId = Asset.ConfigGroup != null ? long.Parse(Asset.ConfigGroup.Id) : Asset.UnitType.ConfigGroupId,
                Odometer = Asset.Odometer
            };
            // Custom thresholds are only sent for units that support them; other units are told to
            // use the defaults.
            if (IsThresholdUnitType)
            {
                assetDevice.EventThresholds = Asset.Thresholds;
            }
            else
            {
                assetDevice.UsingDefaultEventThresholds = true;
            }
            // Only a Success status counts as saved; every other status makes DoSaveAsync report
            // failure.
            return await _assetManager.SaveAssetDeviceDetailAsync(assetDevice).ConfigureAwait(false) == MobileDeviceRegistrationStatus.Success;
        }

        #endregion

        #region Message Observer

        /// <summary>Called the user selects a site from the list.
        /// </summary>
        /// <param name="obj"></param>
        private void OnSiteSelected(SiteSelectedMessage obj)
        {
            // Applies the site chosen on the site picker screen.
            SelectSiteById(obj.SiteId);
        }

        /// <summary>
        /// Sets the site through the SiteId property so it is validated, and clears the driver; for
        /// a non-zero site it waits for the site's name and resets the default user, and the
        /// default user picker is enabled only for a non-zero site, so site 0 disables it while
        /// leaving DefaultUser text as it was.
        /// </summary>
        private void SelectSiteById(long siteId)
        {
            SiteId = siteId;
            Asset.DriverId = 0;
            if (Asset.SiteId != 0)
            {
                var site = Task.Run(() => _orgManager.GetSitebyId(Asset.SiteId)).Result;
                if (site != null)
                {
                    Asset.SiteName = site.Name;
                }

                DriverId = 0;
                Asset.DefaultUser = string.Empty;
            }
            DefaultUserEnabled = Asset.SiteId != 0;
        }

        /// <summary>Called the user selects a driver from the list.
        /// </summary>
        /// <param name="obj"></param>
        private void OnDefaultUserSelected(DefaultUserSelectedMessage obj)
        {
            // The driver id goes through the DriverId property so it is validated; for a non-zero
            // id the driver's name is loaded and shown, while id 0 leaves the shown name
            // unchanged.
            DriverId = obj.DriverId;
            if (Asset.DriverId != 0)
            {
                var driver = Task.Run(() => _driverManager.LoadDriver(Asset.DriverId)).Result;
                if (driver != null)
                {
                    Asset.DefaultUser = driver.Name;
                }
            }
            
        }

        private void OnFuelTypeSelected(FuelTypeSelectedMessage obj)
        {
            // The chosen fuel type is stored directly on Asset without validation.
            Asset.FuelType = obj.FuelType;
        }

        private void OnTrackingIconSelected(TrackingIconSelectedMessage obj)
        {
            // The icon goes through the Icon property so it is validated, while the colour is
            // written directly on Asset.
            Icon = obj.Asset.Icon;
            Asset.IconColour = obj.Asset.IconColour;
            SetIcon = true;
        }

        private void OnConfigGroupSelected(ConfigGroupSelectedMessage obj)
        {
            // The chosen config group is stored directly and later read by SaveAssetDeviceAsync.
            Asset.ConfigGroup = obj.Entity;
        }

        #endregion

        #region Validation

        /// <summary>
        /// Runs the full validator over this view model and stores the overall result and errors
        /// for the view before returning whether it passed.
        /// </summary>
        public bool ValidateInputs()
        {
            var result = _validateRequest.Validate<CreateAssetViewModel, CreateAssetValidator>(this, true);
            IsModelValid = result.IsValid;
            Errors = result.Errors;
            return result.IsValid;
        }

        /// <summary>
        /// An empty IMEI counts as invalid even when the validator accepts it.
        /// </summary>
        public bool CheckIsVaildImei()
        {
            var property = _validateRequest.ValidateProperty<CreateAssetViewModel, CreateAssetValidator>(this, true, nameof(Imei));
            return property.IsValid && !string.IsNullOrEmpty(Imei);
        }

        #endregion

        /// <summary>
        /// Views the destroy.
        /// This method's purpose is to unsubscribe all message subscribers subscribed on
        /// this specific ViewModel. When the ViewModel is one of the root of a NavigationService.Navigation stack, 
        ///         when Activity / ViewController is completely destroyed, ViewModel will still be alive and our subscribed 
        /// events will hang around and be invoked - with this method, we will clear all subscribers so when this ViewModel
        /// is dead, nothing will be left hanging around.
        /// </summary>
        /// <param name="viewFinishing"></param>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Subscriptions are only released when the view is finishing, not when it is merely
            // hidden.
            if (viewFinishing)
            {
                Messenger.Unsubscribe<SiteSelectedMessage>(SiteSelectedToken);
                Messenger.Unsubscribe<DefaultUserSelectedMessage>(DefaultUserSelectedToken);
                Messenger.Unsubscribe<FuelTypeSelectedMessage>(FuelTypeSelectedToken);
                Messenger.Unsubscribe<TrackingIconSelectedMessage>(TrackingIconSelectedToken);
                Messenger.Unsubscribe<ConfigGroupSelectedMessage>(ConfigGroupSelectedToken);
                _dirtyAssetToken?.Dispose();
                _dirtyAssetToken = null;
            }

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// Clears the dirty flag and moves the subscription onto the current Asset instance, since
        /// Initialize creates a new one each time it runs.
        /// </summary>
        private void InitAssetDirtyState()
        {
            Asset.IsDirty = false;
            if(_dirtyAssetToken != null)
            {
                _dirtyAssetToken.Dispose();
                _dirtyAssetToken = null;
            }

            // WeakSubscribe holds the handler weakly, so this subscription alone does not keep the
            // view model alive.
            _dirtyAssetToken = Asset.WeakSubscribe(AssetPropertyChanged);
        }

        private void AssetPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to IsDirty are forwarded to the app bar buttons; other property changes
            // are ignored here.
            if(e.PropertyName == nameof(Asset.IsDirty))
            {
                this.UpdateAppBarButtonsDirtyState(Asset.IsDirty);
            }  
        }

        #region IDirtyCheckViewModel Implementation

        public override bool IsDirty
        {
            // The dirty state comes from Asset, and reads as false before Asset exists.
            get { return Asset?.IsDirty ?? false; }
            set { throw new NotImplementedException("Use dirty checking on the Asset"); }
        }

        public BaseDirtyCheckModel FetchCheckModel()
        {
            throw new NotImplementedException("Use dirty checking on the Asset");
        }
        #endregion
    }
}

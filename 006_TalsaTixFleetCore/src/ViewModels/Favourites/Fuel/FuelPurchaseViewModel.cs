/*
 * Drives the add-or-edit form for a fuel purchase tied to an asset. Initialize reads the
 * navigation parameter list. Its first element is the asset id, and an optional second element is
 * the id of an existing purchase to load for editing. Most setters raise change notifications, and
 * many also re-run single-field validation and announce IsDirty. SaveFuelPurchaseAsync validates
 * the whole model, builds a ModelFuelPurchaseEntry from the form values and hands it to the asset
 * manager. The other commands open picker screens for currency, asset and fill location, then copy
 * the returned value back into the form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Core.Helpers.Interfaces;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.Mapping;
using TalsaTix.Fleet.Core.Validation;
using TalsaTix.Fleet.Core.Validation.Validators;
using TalsaTix.Fleet.Core.ViewModels.Common;
using TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Assets;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Mappings;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel
{
    public partial class FuelPurchaseViewModel : BaseViewModel<List<long>>, IDirtyCheckViewModel, ITripDataModel
    {
        /// <summary>
        /// Services injected through the constructor; the shown code never reassigns them.
        /// </summary>
        private readonly IUserSettings _userSettings;
        private readonly IDataController _dataContext;
        private readonly IAssetManager _assetManager;
        private readonly IUserInteraction _userInteraction;
        private readonly IValidateRequest _validateRequest;
        private readonly ISystemConfiguration _platformCapabilities;
        private readonly ISystemActions _platformSystemActions;
        private readonly ITripManager _tripManager;
        private readonly IPermissionManager _permissionManager;
        private readonly ISharedContext _sharedContext;

        /// <summary>
        /// Only stores the dependencies; all loading of currencies, asset and existing entry
        /// happens later in Initialize.
        /// </summary>
        public FuelPurchaseViewModel(
            IDataController dataContext,
            IAssetManager assetManager,
            IUserInteraction userInteraction,
            IValidateRequest validateRequest,
            IUserSettings userSettings,
            ISystemConfiguration platformCapabilities,
            ISystemActions platformSystemActions,
            ITripManager tripManager,
            IPermissionManager permissionManager,
            ISharedContext sharedContext,
            IMvxLogProvider logProvider, IMvxNavigationService navigationService)
            : base(logProvider, navigationService)
        {
            _dataContext = dataContext;
            _assetManager = assetManager;
            _userInteraction = userInteraction;
            _validateRequest = validateRequest;
            _userSettings = userSettings;
            _platformCapabilities = platformCapabilities;
            _platformSystemActions = platformSystemActions;
            _tripManager = tripManager;
            _permissionManager = permissionManager;
            _sharedContext = sharedContext;
        }

        public ModelZonedDateTime StartDate { get; set; }

        /// <summary>
        /// The app bar uses the shared dirty-check buttons, which work with the snapshot returned
        /// by FetchCheckModel.
        /// </summary>
        protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
        {
            return this.CreateDirtyCheckButtons();
        }

        #region Properties

        /// <summary>
        /// Starts true so the form shows no invalid state before the first save attempt;
        /// SaveFuelPurchaseAsync sets it to the outcome of full validation.
        /// </summary>
        private bool _isValid = true;
        private bool _canSelectAsset;

        /// <summary>
        /// Gates SelectAssetAsync. Initialize sets it true when no asset id was passed, or when the
        /// passed asset cannot be loaded or has no name.
        /// </summary>
        public bool CanSelectAsset
        {
            get { return _canSelectAsset; }
            set
            {
                _canSelectAsset = value;
                RaisePropertyChanged(() => CanSelectAsset);
            }
        }

        /// <summary>
        /// Sent unchanged as the entry Id when saving.
        /// </summary>
        public long Id { get; set; }

        private long _tripId;

        public long TripId
        {
            get { return _tripId; }
            set
            {
                _tripId = value;
                RaisePropertyChanged(() => TripId);
            }
        }

        private string _startTimeIsoDtStr;

        public string StartTimeIsoDTStr
        {
            get { return _startTimeIsoDtStr; }
            set
            {
                _startTimeIsoDtStr = value;
                RaisePropertyChanged(() => StartTimeIsoDTStr);
            }
        }

        private bool _isEdit;

        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                RaisePropertyChanged(() => IsEdit);
            }
        }

        /// <summary>
        /// Date and time are kept as two separate values because they are edited by separate
        /// pickers. The save step keeps only the date part of this value and the time of day of
        /// PurchaseTime. DateTime.Today converts implicitly to a DateTimeOffset with the local
        /// offset.
        /// </summary>
        private DateTimeOffset _purchaseDate = DateTime.Today;

        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        public DateTimeOffset PurchaseDate
        {
            get => _purchaseDate;
            set { _purchaseDate = value; RaisePropertyChanged(() => PurchaseDate); RaisePropertyChanged(() => IsDirty); }
        }


        private DateTimeOffset _purchaseTime = DateTime.Now;

        public DateTimeOffset PurchaseTime
        {
            get => _purchaseTime;
            set { _purchaseTime = value; RaisePropertyChanged(() => PurchaseTime); RaisePropertyChanged(() => IsDirty); }
        }

        /// <summary>
        /// Raw amount text exactly as typed. It is parsed into a number only when saving.
        /// </summary>
        private string _transactionCurrencyValue = string.Empty;

        private string _transactionAmount;

        public string TransactionAmount
        {
            get { return _transactionAmount; }
            set
            {
                _transactionAmount = value;
                RaisePropertyChanged(() => TransactionAmount);
            }
        }

        private string _timeDisplayFormat;

        /// <summary>
        /// Falls back to the current culture's short time pattern while unset, so assigning null
        /// brings the fallback back.
        /// </summary>
        public string TimeDisplayFormat
        {
            get { return _timeDisplayFormat ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern; }
            set
            {
                _timeDisplayFormat = value;
                RaisePropertyChanged(() => TimeDisplayFormat);
            }
        }

        private string _dateDisplayFormat;

        public string DateDisplayFormat
        {
            get { return _dateDisplayFormat ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern; }
            set
            {
                _dateDisplayFormat = value;
                RaisePropertyChanged(() => DateDisplayFormat);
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

        private string _currencyPrefix;

        /// <summary>
        /// SetProperty raises the change notification only when the new prefix differs from the
        /// stored one.
        /// </summary>
        public string CurrencyPrefix
        {
            get { return _currencyPrefix; }
            set => SetProperty(ref _currencyPrefix, value);
        }

        /// <summary>
        /// Validation of this field runs before the notifications, so any error state is already
        /// updated when bound views re-read the value.
        /// </summary>
        public string TransactionCurrencyValue
        {
            get { return _transactionCurrencyValue; }
            set
            {
                _transactionCurrencyValue = value;
                this.ValidateChange<FuelPurchaseViewModel, FuelPurchaseValidator>(_validateRequest, this, false, nameof(TransactionCurrencyValue));
                RaisePropertyChanged(() => TransactionCurrencyValue);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        private ModelCurrencyTypeItemEntity _transactionCurrency;

        /// <summary>
        /// A non-null currency sets the display prefix to its symbol plus a space, so a symbol of
        /// "€" gives "€ ". Assigning null stores null but leaves the prefix and the dirty
        /// notification untouched.
        /// </summary>
        public ModelCurrencyTypeItemEntity TransactionCurrency
        {
            get { return _transactionCurrency; }
            set
            {
                _transactionCurrency = value;
                if (_transactionCurrency != null)
                {
                    CurrencyPrefix = _transactionCurrency.CurrencySymbol + " ";
                    RaisePropertyChanged(() => IsDirty);
                }
            }
        }

        private string _volumeString = string.Empty;

        /// <summary>
        /// Non-blank text is also copied into CurrentUnitOfMeasure.Value, which keeps the entity
        /// used for unit conversion in step with what was typed. Blank text leaves the entity's
        /// value as it was.
        /// </summary>
        public string VolumeString
        {
            get { return _volumeString; }
            set
            {
                _volumeString = value;
                if (!string.IsNullOrWhiteSpace(_volumeString) && CurrentUnitOfMeasure != null)
                {
                    CurrentUnitOfMeasure.Value = _volumeString;
                }
                RaisePropertyChanged(() => VolumeString);
                this.ValidateChange<FuelPurchaseViewModel, FuelPurchaseValidator>(_validateRequest, this, false, nameof(VolumeString));
                RaisePropertyChanged(() => IsDirty);
            }
        }

        private string _location = string.Empty;

        public string Location
        {
            get { return _location; }
            set
            {
                _location = value;
                RaisePropertyChanged(() => Location);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        private ModelOdometerEntity _odometer;

        /// <summary>
        /// A non-null odometer copies its Value into OdometerValue, and that setter validates the
        /// field. Null keeps the previous odometer text.
        /// </summary>
        public ModelOdometerEntity Odometer
        {
            get { return _odometer; }
            set
            {
                _odometer = value;
                if (_odometer != null)
                    OdometerValue = _odometer.Value;
            }
        }

        private string _odometerValue = string.Empty;

        public string OdometerValue
        {
            get { return _odometerValue; }
            set
            {
                _odometerValue = value;
                RaisePropertyChanged(() => OdometerValue);
                this.ValidateChange<FuelPurchaseViewModel, FuelPurchaseValidator>(_validateRequest, this, false, nameof(OdometerValue));
                RaisePropertyChanged(() => IsDirty);
            }
        }

        private string _fuelType;

        public string FuelType
        {
            get { return _fuelType; }
            set
            {
                _fuelType = value;
                RaisePropertyChanged(() => FuelType);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        /// <summary>
        /// True means the volume is in "l" and false means "gal (us)". Both the toggle and the save
        /// step read the unit from this flag.
        /// </summary>
        private bool _litresSelected;

        public bool LitresSelected
        {
            get { return _litresSelected; }
            set
            {
                _litresSelected = value;
                RaisePropertyChanged(() => LitresSelected);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        private Coordinate _locationCoordinate;

        public Coordinate LocationCoordinate
        {
            get { return _locationCoordinate; }
            set
            {
                _locationCoordinate = value;
                RaisePropertyChanged(() => LocationCoordinate);
            }
        }

        /// <summary>
        /// Volume together with its unit. It is the source value handed to the asset manager when
        /// the unit toggle converts the volume.
        /// </summary>
        private ModelUnitOfMeasureEntity _currentUnitOfMeasure;

        public ModelUnitOfMeasureEntity CurrentUnitOfMeasure
        {
            get { return _currentUnitOfMeasure; }
            set
            {
                _currentUnitOfMeasure = value;
                RaisePropertyChanged(() => CurrentUnitOfMeasure);
            }
        }

        private IMvxAsyncCommand _radioButtonClicked;
        public IMvxAsyncCommand RadioButtonClicked
            => _radioButtonClicked ?? (_radioButtonClicked = new MvxAsyncCommand(InvertLitresSelectedValueAsync));

        /// <summary>
        /// The flag is flipped last, so during conversion LitresSelected still names the source
        /// unit. With LitresSelected true and volume "10", an entity of "10" in "l" is created if
        /// none exists and converted to "gal (us)". The converted value is then written back and
        /// the flag becomes false. Blank volume text skips conversion and flips only the flag.
        /// </summary>
        private async Task InvertLitresSelectedValueAsync()
        {
            UserInteraction.Vibrate();

            if (!string.IsNullOrWhiteSpace(VolumeString))
            {
                if (CurrentUnitOfMeasure == null)
                {
                    CurrentUnitOfMeasure = new ModelUnitOfMeasureEntity()
                    {
                        Unit = LitresSelected ? "l" : "gal (us)",
                        Value = VolumeString
                    };
                }

                var dispenseUnit = await _assetManager.ConvertVolume(CurrentUnitOfMeasure,
                                        LitresSelected ? "gal (us)" : "l");

                CurrentUnitOfMeasure = dispenseUnit;
                // Assigning VolumeString also copies the value into the new entity and
                // re-validates the volume field.
                VolumeString = CurrentUnitOfMeasure.Value;
            }

            LitresSelected = !_litresSelected;
        }

        private string _assetName;

        public string AssetName
        {
            get { return _assetName; }
            set
            {
                _assetName = value;
                RaisePropertyChanged(() => AssetName);
                RaisePropertyChanged(() => IsDirty);
            }
        }

        public string FieldRequired => LanguageResolver.FieldRequired;

        public string PurchaseDateLabel => LanguageResolver.PurchaseDate;

        public string PurchaseTimeLabel => LanguageResolver.PurchaseTime;

        public string TransactionAmountLabel => LanguageResolver.TransactionAmount;

        public string OdometerLabel => LanguageResolver.Odometer;

        public string OdometerInfoLabel => LanguageResolver.OdometerInfo;

        public string ChangeCurrencyLabel => LanguageResolver.ChangeCurrency;

        public string FuelTypeLabel => LanguageResolver.FuelType;

        public string FillLocationLabel => LanguageResolver.FillLocation;

        public string FillLocationInfoLabel => LanguageResolver.FillLocationInfo;

        public string VolumeLabel => LanguageResolver.Volume;

        public string GallonsLabel => LanguageResolver.GallonsLabel;

        public string LitresLabel => LanguageResolver.LitresLabel;

        /// <summary>
        /// Also used as the placeholder asset name when Initialize receives asset id 0.
        /// </summary>
        public string AssetSelectLabel => SharedContext.IsLight ?
            LanguageResolver.SelectVehicle :
            LanguageResolver.SelectAsset;

        #endregion

        #region Commands

        private IMvxAsyncCommand _saveCommand;

        /// <summary>
        /// The save command's can-execute check returns IsDirty, so saving is available only after
        /// an edit.
        /// </summary>
        public IMvxAsyncCommand SaveCommand
            => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(SaveFuelPurchaseAsync, () => { return IsDirty; }));

        private ICommand _changeCurrencyCommand;
        public ICommand ChangeCurrencyCommand => _changeCurrencyCommand ?? (_changeCurrencyCommand = new MvxAsyncCommand(DoChangeCurrencyAsync));

        private ICommand _navigateToFillLocationCommand;
        public ICommand NavigateToFillLocationCommand => _navigateToFillLocationCommand ?? (_navigateToFillLocationCommand =
            new MvxAsyncCommand(NavigateToFillLocationAsync));

        private ICommand _selectAssetCommand;
        public ICommand SelectAssetCommand => _selectAssetCommand ?? (_selectAssetCommand =
            new MvxAsyncCommand(SelectAssetAsync));

        #endregion

        /// <summary>
        /// First() throws on an empty currency or organisation list, and that exception lands in
        /// the catch below. The first currency is the default, and edit mode may replace it when
        /// the loaded entry is mapped onto this view model.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {
                IsLoading = true;

                var currencyList = await _assetManager.GetCurrencyList();
                var organisations = await _dataContext.GetOrganisationsForUser();
                var organisationId = organisations.First().Id;
                var organisation = await _dataContext.GetOrganisationDetailByIdAsync(organisationId);
                TransactionCurrency = currencyList.First();

                // A null or empty parameter list skips all asset and entry loading, leaving the
                // defaults in place.
                if (NavigationParameter?.Count > 0)
                {
                    AssetId = NavigationParameter[0];

                    if (AssetId != 0)
                    {
                        var asssetEntity = await _assetManager.LoadAsset(AssetId).ConfigureAwait(false);
                        AssetName = asssetEntity?.Name;
                        // When the asset is not found or has no name, AssetName ends up null or
                        // empty and the user is allowed to pick an asset.
                        CanSelectAsset = asssetEntity == null || string.IsNullOrEmpty(asssetEntity?.Name);
                    }
                    else
                    {
                        CanSelectAsset = true;
                        AssetName = AssetSelectLabel;
                    }

                    // Exactly one element means add mode. Any longer list means edit mode, and the
                    // second element is the purchase id.
                    if (NavigationParameter.Count == 1)
                    {
                        NavbarTitle = LanguageResolver.AddFuelPurchase;
                    }
                    else
                    {
                        NavbarTitle = LanguageResolver.EditFuelPurchase;
                        var fuelPurchase = await _assetManager.GetFuelById(NavigationParameter[1]);

                        if (fuelPurchase != null)
                        {
                            fuelPurchase.Map(this);

                            // The amount is formatted with the current culture and commas become
                            // dots, so a value shown as "12,5" becomes "12.5".
                            TransactionCurrencyValue = fuelPurchase.Amount.ToString().Replace(",", ".");
                            // The same stored date string feeds both pickers; saving later
                            // recombines the date part of one with the time of day of the other.
                            PurchaseDate = fuelPurchase.Date.ToDateTimeFromDateTimeString();
                            PurchaseTime = fuelPurchase.Date.ToDateTimeFromDateTimeString();

                            // VolumeString is set before CurrentUnitOfMeasure, so its setter
                            // writes into the previous entity (or none if null). The loaded volume
                            // entity then replaces it.
                            VolumeString = fuelPurchase.Volume.Value;
                            CurrentUnitOfMeasure = fuelPurchase.Volume;
                        }
                    }

                    // Kept in a field because SaveFuelPurchaseAsync needs the measurement type
                    // again to look up the odometer unit.
                    userMeasurementType = _userSettings.UserProfile.MeasurementType;
                    // The toggle starts from the user's measurement setting, unless a loaded entry
                    // carries its own unit. Only the symbol "G" means gallons; every other value
                    // selects litres.
                    LitresSelected = IsVolumeUnitLitres(userMeasurementType.ToLitreOrGallonGenericSymbol());
                    if (!string.IsNullOrWhiteSpace(CurrentUnitOfMeasure?.Unit))
                    {
                        // The comparison ignores case, so "L" also selects litres, while "gal
                        // (us)" selects gallons.
                        LitresSelected = string.Equals(CurrentUnitOfMeasure.Unit, "l", StringComparison.OrdinalIgnoreCase);
                    }

                    // Runs for asset id 0 as well; a missing detail or fuel type leaves FuelType
                    // null.
                    var assetType = await _assetManager.GetAssetDetailById(AssetId);
                    FuelType = assetType?.FuelType?.Name;
                }

                // Cleared after all the setters above, so values filled in during loading do not
                // count as user edits.
                IsDirty = false;
                IsLoading = false;
            }
            catch (Exception ex)
            {
                ErrorHandler.HandleError(ex);
                // The loading flag is cleared on failure too, so the view does not stay in its
                // busy state.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Runs the full validator over every field, stores the errors for the view and returns
        /// whether the model passed.
        /// </summary>
        public bool ValidateInputs()
        {
            var result = _validateRequest.Validate<FuelPurchaseViewModel, FuelPurchaseValidator>(this);
            Errors = result.Errors;
            return result.IsValid;
        }

        /// <summary>
        /// Set only in Initialize when a navigation parameter is present; otherwise it keeps the
        /// enum's default value.
        /// </summary>
        private CoreEnums.MeasurementType userMeasurementType;

        private async Task SaveFuelPurchaseAsync()
        {
            UserInteraction.Vibrate();

            if (ValidateInputs())
            {
                IsValid = true;

                // Every character that is a dot or not a digit is replaced by a dot, and the
                // result is then parsed with the invariant culture. For example, "12,50" becomes
                // "12.50", which parses to 12.5.
                double.TryParse(Regex.Replace(TransactionCurrencyValue, @"[.\D+]", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out var parsedDouble);

                // The odometer unit comes from the user's conversion unit for fuel purchases under
                // their measurement type, not from the form.
                var uomString =
                    await _assetManager.GetUserConversionUnitAsync(CoreEnums.UnitType.Fuel,
                                                  CoreEnums.ConsumptionType.FuelPurchase, userMeasurementType);

                // Takes the date part of PurchaseDate and adds the time of day of PurchaseTime; a
                // picked time of 14:30 gives 14:30 on the picked day.
                var date = PurchaseDate.Date.Add(PurchaseTime.TimeOfDay);

                // The volume unit follows the litres toggle, not CurrentUnitOfMeasure.Unit.
                // BaseCurrency is always sent as null.
                var fuelPurchase =
                    new ModelFuelPurchaseEntry
                    {
                        Id = Id,
                        AssetId = AssetId,
                        Type = FuelType,
                        Odometer = new ModelOdometer
                        {
                            Value = Convert.ToString(OdometerValue),
                            Unit = uomString
                        },
                        Date = date.ToModelZonedDateTime(),
                        Volume = new ModelVolume
                        {
                            Value = Convert.ToString(VolumeString),
                            Unit = LitresSelected ? "l" : "gal (us)"
                        },
                        Location = Location,
                        BaseCurrency = null,
                        TransactionCurrency = TransactionCurrency.Map<ModelCurrencyTypeItem>(),
                        Amount = Convert.ToDecimal(parsedDouble)
                    };

                // On success, trip data is flagged for refresh, a toast is shown and the screen
                // closes; the return skips the failure toast. On failure the form stays open with
                // its values.
                if (await _assetManager.SaveFuelPurchase(fuelPurchase))
                {
                    _tripManager.RefreshTripData = true;
                    _userInteraction.ToastAlert(LanguageResolver.SaveFuelPurchaseSuccessful);
                    await NavigationService.Close(this);
                    return;
                }

                _userInteraction.ToastErrorAlert(LanguageResolver.SaveFuelPurchaseFailed);
            }
            else
            {
                // The field errors were already stored by ValidateInputs; this flag only marks the
                // whole form invalid.
                IsValid = false;
            }
        }


        private async Task DoChangeCurrencyAsync()
        {
            UserInteraction.Vibrate();

            // Passes the current currency id, or null when none is set. A null result, such as
            // backing out of the picker, keeps the current currency.
            var selectedCurrency = await NavigationService.Navigate<ChangeCurrencyViewModel, string, ModelCurrencyTypeItemEntity>(TransactionCurrency?.Id).ConfigureAwait(false);
            if (selectedCurrency != null)
            {
                TransactionCurrency = selectedCurrency;
            }
        }

        private async Task SelectAssetAsync()
        {
            // When asset selection is not allowed, the command does nothing.
            if (CanSelectAsset)
            {
                // Passes a tuple of the current AssetId and the create-fuel permission id to the
                // asset picker.
                var selectedAsset = await NavigationService.Navigate<AssetSelectionViewModel, (long, int), AssetViewModel>((AssetId, CorePermissions.CAN_CREATE_FUEL.Id)).ConfigureAwait(false);
                if (selectedAsset != null)
                {
                    AssetId = selectedAsset.AssetId;
                    AssetName = selectedAsset.Name;
                    // Validates AssetId only after both the id and name have been replaced, using
                    // the true flag unlike the field setters.
                    this.ValidateChange<FuelPurchaseViewModel, FuelPurchaseValidator>(_validateRequest, this, true, nameof(AssetId));

                    // The fuel type is looked up again so it matches the newly chosen asset.
                    var assetDetail = await _assetManager.GetAssetDetailById(AssetId);
                    FuelType = assetDetail?.FuelType?.Name;
                }
            }
        }

        private async Task NavigateToFillLocationAsync()
        {
            UserInteraction.Vibrate();

            // Passes the current coordinate, which is null before any selection. A null result
            // keeps the existing location, otherwise the coordinate's LocationString becomes the
            // location text.
            var coordinate = await NavigationService.Navigate<FillLocationViewModel, Coordinate, Coordinate>(LocationCoordinate).ConfigureAwait(false);
            if (coordinate != null)
            {
                LocationCoordinate = coordinate;
                Location = coordinate.LocationString;
            }
        }

        #region Private Functions

        /// <summary>
        /// Only the exact, case-sensitive symbol "G" means gallons, so "g" or an empty string both
        /// select litres.
        /// </summary>
        private bool IsVolumeUnitLitres(string litreOrGallonString)
        {
            if (litreOrGallonString == "G")
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Builds the dirty-check snapshot from the current property values via the shared
        /// CreateCheckModel helper.
        /// </summary>
        public BaseDirtyCheckModel FetchCheckModel()
        {
            return this.CreateCheckModel();
        }
    }
}

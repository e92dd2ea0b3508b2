/*
 * Backs a form for adding or editing a cost transaction on an asset. Prepare stores a list of ids:
 * the first is the asset (zero means the user picks one), and a second id switches to edit mode,
 * loading that cost. Initialize fills the fields through their setters and then clears IsDirty, so
 * loaded values do not count as edits. The editable setters raise IsDirty, which gates
 * SaveCommand. The currency, cost type and asset sub-screens hand their picks back as navigation
 * results. DoSaveAsync validates, maps the form to a CostEntity, normalises the amount, joins date
 * and time, saves, and closes on success.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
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
using TalsaTix.Fleet.Language;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Converters;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions
{
	public class CostsViewModel : BaseViewModel<List<long>>, ITripDataModel, IDirtyCheckViewModel
	{
		#region Services Backing Field

		private readonly IValidateRequest _validateRequest;
		private readonly IAssetManager _assetManager;
		private readonly IUserInteraction _userInteraction;
		private readonly ITripManager _tripManager;
		private readonly IDataController _dataContext;
	    private readonly IPermissionManager _permissionManager;
	    private readonly ISharedContext _sharedContext;

		#endregion

        #region Variable Backing Field

        private bool _canSelectAsset;
		private MvxInteraction _onInputError;
		private string _dateDisplayFormat;
		private string _timeDisplayFormat;
        /// <summary>
        /// The date defaults to today at midnight and the time to the current moment; only the date
        /// part of one and the time of day of the other are used on save.
        /// </summary>
        private DateTimeOffset _transactionDate = DateTime.Today;
        private DateTimeOffset _transactionTime = DateTime.Now;

        private long _assetId;
        private string _assetName;
        private string _comments;
        private string _transactionAmount;
        private ModelCurrencyTypeItemEntity _transactionCurrency;
        private BasicEntity _costTypeEntity;
	    private string _typeString;
	    private long _tripId;
        private string _startTimeIsoDtStr;
	    private string _currencyPrefix;
	    private bool _dateSet;

	    private MvxAsyncCommand _changeCurrencyCommand;
	    private MvxAsyncCommand _costTypeCommand;
	    private MvxAsyncCommand _saveCommand;
	    private MvxAsyncCommand _selectAssetCommand;

	    /// <summary>
	    /// Index 0 holds the asset id and index 1, if present, the id of the cost being edited. A
	    /// null or empty list leaves every field at its default.
	    /// </summary>
	    private List<long> _parameterIds;

		#endregion

		#region Constructor

		public CostsViewModel(IAssetManager assetManager, IValidateRequest validateRequest, IUserInteraction userInteraction,
			IDataController dataContext, ITripManager tripManager, IPermissionManager permissionManager, ISharedContext sharedContext,
			IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
		{
			_validateRequest = validateRequest;
			_assetManager = assetManager;
			_userInteraction = userInteraction;
			_tripManager = tripManager;
			_dataContext = dataContext;
		    _permissionManager = permissionManager;
		    _sharedContext = sharedContext;
		}
		
		#endregion

		protected override MvxObservableCollection<AppBarButtonViewModel> CreateAppBarButtons()
		{
			return this.CreateDirtyCheckButtons();
		}

		#region Properties

		public bool CanSelectAsset
		{
			get => _canSelectAsset;
			set
			{
				_canSelectAsset = value;
				RaisePropertyChanged(() => CanSelectAsset);
			}
		}

		/// <summary>
		/// Created on first read; raised by DoSaveAsync when validation fails.
		/// </summary>
		public MvxInteraction OnInputError => _onInputError ?? (_onInputError = new MvxInteraction());

		public bool ChangedForInit { get; set; }

		public long Id { get; set; }

		public ModelZonedDateTime StartDate { get; set; }

		public DateTimeOffset TransactionDate
		{
			get => _transactionDate;
			set
			{
				_transactionDate = value;
				RaisePropertyChanged(() => TransactionDate);
				RaisePropertyChanged(() => IsDirty);
			}
		}

	    public string DateDisplayFormat
		{
            // A null format falls back to the current culture's short date pattern, such as
            // "M/d/yyyy" under en-US.
            get => _dateDisplayFormat ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
	        set
			{
				_dateDisplayFormat = value;
				RaisePropertyChanged(() => DateDisplayFormat);
			}
		}

		public DateTimeOffset TransactionTime
		{
            get => _transactionTime;
            set
	        {
                _transactionTime = value;
                RaisePropertyChanged(() => TransactionTime);
	            RaisePropertyChanged(() => IsDirty);
            }
		}

		public string TimeDisplayFormat
		{
            get => _timeDisplayFormat ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
	        set
			{
				_timeDisplayFormat = value;
				RaisePropertyChanged(() => TimeDisplayFormat);
			}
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

	    public string AssetName
		{
			get => _assetName;
			set
			{
				_assetName = value;
				RaisePropertyChanged(() => AssetName);
				RaisePropertyChanged(() => IsDirty);
			}
		}

		public string Comments
		{
			get => _comments;
			set
			{
				_comments = value;
				RaisePropertyChanged(() => Comments);
				RaisePropertyChanged(() => IsDirty);
			}
		}

		public string TransactionAmount
		{
			get => _transactionAmount;
			set
			{
				_transactionAmount = value;
				// Only this property is validated on each change, rather than the whole form.
				ValidateChange<CostsViewModel, CostsValidator>(_validateRequest, this, false, nameof(TransactionAmount));
				RaisePropertyChanged(() => TransactionAmount);
				RaisePropertyChanged(() => IsDirty);
			}
		}

		public ModelCurrencyTypeItemEntity TransactionCurrency
		{
			get => _transactionCurrency;
			set
			{
				_transactionCurrency = value;
				// A null currency is stored, but no prefix update or dirty notification follows.
				if (_transactionCurrency == null) return;
				// A symbol "€" gives the prefix "€ ".
				CurrencyPrefix = _transactionCurrency.CurrencySymbol + " ";
				RaisePropertyChanged(() => IsDirty);
			}
		}

		public BasicEntity CostTypeEntity
		{
			get => _costTypeEntity;
			set
			{
				_costTypeEntity = value;
				if (_costTypeEntity == null) return;
				// The entity's Name is copied into TransactionType, whose setter validates and
				// raises IsDirty. This setter raises no notification of its own.
				TransactionType = _costTypeEntity.Name;
			}
		}

		public string TransactionType
		{
			get => _typeString;
			set
			{
				_typeString = value;
                ValidateChange<CostsViewModel, CostsValidator>(_validateRequest, this, false, nameof(TransactionType));
				RaisePropertyChanged(() => TransactionType);
				RaisePropertyChanged(() => IsDirty);
			}
		}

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

		public string CurrencyPrefix
		{
            get => _currencyPrefix;
            set => SetProperty(ref _currencyPrefix, value);
		}

		public bool DateSet
		{
			get => _dateSet;
			set
			{
				_dateSet = value;
				RaisePropertyChanged(() => DateSet);
			}
		}

		#endregion

		#region Localisation Properties

		public string FieldRequired => LanguageResolver.FieldRequired;
        public string TransactionDateLabel => LanguageResolver.TransactionDate;
        public string TransactionTimeLabel => LanguageResolver.TransactionTime;
        public string TransactionAmountLabel => LanguageResolver.TransactionAmount;
		public string TypeLabel => LanguageResolver.Type;
		public string CommentsLabel => LanguageResolver.Comments;
		public string ChangeCurrencyLabel => LanguageResolver.ChangeCurrency;
		public string TransactionTypeSelectLabel => LanguageResolver.TransactionTypeSelect;
	    public string AssetSelectLabel => SharedContext.IsLight ? LanguageResolver.SelectVehicle : LanguageResolver.SelectAsset;

        #endregion

        #region Commands

        public ICommand ChangeCurrencyCommand => _changeCurrencyCommand = _changeCurrencyCommand ?? new MvxAsyncCommand(DoChangeCurrencyAsync);

        public ICommand CostTypeCommand => _costTypeCommand = _costTypeCommand ?? new MvxAsyncCommand(ChangeCostTypeAsync);

		/// <summary>
		/// The command can execute only while IsDirty is true.
		/// </summary>
		public IMvxAsyncCommand SaveCommand => _saveCommand ?? (_saveCommand = new MvxAsyncCommand(DoSaveAsync, () => IsDirty));

        public ICommand SelectAssetCommand => _selectAssetCommand = _selectAssetCommand ?? new MvxAsyncCommand(SelectAssetAsync);

        #endregion

		#region Life Cycle logic

		public override void Prepare(List<long> parameter)
		{
			_parameterIds = parameter;
		}

		public override async Task Initialize()
        {
            try
            {
                IsLoading = true;
                // ChangedForInit stays true while the loaded values are pushed through the
                // setters, and is reset once loading ends.
                ChangedForInit = true;
                TransactionType = null;

                // ConfigureAwait(false) lets the rest of the method continue off the calling
                // thread, so the setters below may raise their notifications from a thread-pool
                // thread.
                List<ModelCurrencyTypeItemEntity> currencyList = await _assetManager.GetCurrencyList().ConfigureAwait(false);
                List<OrganisationEntity> orgList = await _dataContext.GetOrganisationsForUser();
                // First() throws when the user has no organisations; the catch below hands that to
                // HandleError.
                var org = await _dataContext.GetOrganisationDetailByIdAsync(orgList.First().Id);

                // The first currency in the list is the default. An empty list throws into the
                // same catch.
                TransactionCurrency = currencyList.First();

                if (_parameterIds != null && _parameterIds.Count > 0)
                {
                    AssetId = _parameterIds[0];
                    // A non-zero asset id is loaded, and changing the asset is allowed only if it
                    // was not found or has no name. An asset named "Van 3" shows that name and
                    // locks selection.
                    if (AssetId != 0)
                    {
                        var asset = await _assetManager.LoadAsset(AssetId).ConfigureAwait(false);
                        AssetName = asset?.Name;
                        CanSelectAsset = asset == null || string.IsNullOrEmpty(asset.Name);
                    }
                    else
                    {
                        // With asset id zero, the user must pick an asset, and the name field
                        // shows the prompt text.
                        CanSelectAsset = true;
                        AssetName = LanguageResolver.VehicleSelect;
                    }
                    // One id means adding a new cost; two or more means editing the cost whose id
                    // is at index 1.
                    if (_parameterIds.Count == 1)
                    {
                        NavbarTitle = LanguageResolver.AddTransaction;
                    }
                    else
                    {
                        NavbarTitle = LanguageResolver.EditTransaction;
                        var cost = await _assetManager.GetCostById(_parameterIds[1]);

                        if (cost != null)
                        {
                            // Map copies the cost's fields onto this view model first; the lines
                            // after it then overwrite the fields that need conversion.
                            cost.Map(this);
                            var costTypes = await _assetManager.GetCostTypeList();
                            if (costTypes != null)
                            {
                                // The cost type is matched by lower-cased name, not by id. If none
                                // matches, CostTypeEntity stays null and TransactionType keeps
                                // whatever it already held.
                                CostTypeEntity = costTypes.FirstOrDefault(x => x.Name.ToLower() == cost.CostTypeDescription.ToLower());
                            }

                            // The amount text always uses "." as its decimal mark, so an amount of
                            // 12.5 shown as "12,5" in the current culture becomes "12.5". A
                            // missing amount shows as "0".
                            TransactionAmount = cost.Amount.HasValue ? cost.Amount.ToString().Replace(",", ".") : "0";
                            // The same date string feeds both pickers; the date picker keeps the
                            // day and the time picker the time of day.
                            TransactionDate = cost.Date.ToDateTimeFromDateTimeString();
                            TransactionTime = cost.Date.ToDateTimeFromDateTimeString();
                        }
                    }
                }

                // The setters above raised IsDirty, so it is cleared here to make the loaded state
                // the clean baseline.
                IsDirty = false;
                ChangedForInit = false;
                IsLoading = false;
            }
            catch (Exception ex)
			{
                ex.HandleError();
                IsLoading = false;
            }
		}

		/// <summary>
		/// Runs the full validator, publishes its errors through Errors for the view, and reports
		/// whether the form is valid.
		/// </summary>
		public bool ValidateInputs()
		{
			var result = _validateRequest.Validate<CostsViewModel, CostsValidator>(this);
			Errors = result.Errors;
            return result.IsValid;
		}
		
		#endregion

		#region Commands Logic

        private async Task DoSaveAsync()
        {
            UserInteraction.Vibrate();
            if (ValidateInputs())
            {
                var newTransaction = this.Map<CostEntity>();
                var separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                // Both "." and "," become the current culture's decimal separator before parsing.
                // Under a culture that uses ",", "12.50" becomes "12,50" and parses to 12.50.
                newTransaction.Amount = decimal.Parse(TransactionAmount.Replace(".", separator).Replace(",", separator));
                // Combines the date part of TransactionDate with the time of day of
                // TransactionTime; a time of 14:30 gives the chosen day at 14:30.
                newTransaction.Date = (TransactionDate.Date + TransactionTime.TimeOfDay).ToModelZonedDateTime();
                newTransaction.Frequency = "0";
                newTransaction.CostTypeDescription = TransactionType;
                newTransaction.CostTypeId = CostTypeEntity.Id;
                newTransaction.Comments = Comments;
                // The chosen currency is sent as both the base and the transaction currency.
                newTransaction.BaseCurrency = TransactionCurrency;
                newTransaction.TransactionCurrency = TransactionCurrency;

                if (await _assetManager.SaveCost(newTransaction))
                {
                    // Flags the trip manager to refresh its trip data before this screen closes.
                    _tripManager.RefreshTripData = true;
                    _userInteraction.ToastAlert(LanguageResolver.SaveSuccess, 4000);
                    await NavigationService.Close(this).ConfigureAwait(false);
                }
                else
                {
                    // On failure the screen stays open with the user's input intact.
                    _userInteraction.ToastErrorAlert(LanguageResolver.SaveFailed, 4000);
                }      
            }
            else
            {
                _onInputError.Raise();
            }
        }

        private async Task DoChangeCurrencyAsync()
        {
            UserInteraction.Vibrate();
            // The current currency id, or null if none is set, is passed in. A null result leaves
            // the currency unchanged.
            var result = await NavigationService.Navigate<ChangeCurrencyViewModel, string, ModelCurrencyTypeItemEntity>(TransactionCurrency?.Id).ConfigureAwait(false);
            if (result != null)
            {
                TransactionCurrency = result;
            }
        }

        private async Task ChangeCostTypeAsync()
        {
            // CostTypeViewModel uses the passed id to preselect that type and list it first.
            BasicEntity result = await NavigationService.Navigate<CostTypeViewModel, string, BasicEntity>(CostTypeEntity?.Id).ConfigureAwait(false);
            if (result != null)
            {
                // The CostTypeEntity setter writes the same Name into TransactionType again, so
                // that value is set twice.
                TransactionType = result.Name;
                CostTypeEntity = result;
            }
        }

        private async Task SelectAssetAsync()
        {
            // Selection is blocked when Initialize found a named asset for the given id.
            if (!CanSelectAsset)
            {
                return;
            }

            // The current asset id is passed together with the id of the CAN_CREATE_COST
            // permission.
            var result = await NavigationService.Navigate<AssetSelectionViewModel, (long AssetId, int Permission), AssetViewModel>((AssetId, CorePermissions.CAN_CREATE_COST.Id)).ConfigureAwait(false);
            if (result != null)
            {
                AssetId = result.AssetId;
				AssetName = result.Name;
				// The asset id is validated after the new pick, clearing or setting its error.
				ValidateChange<CostsViewModel, CostsValidator>(_validateRequest, this, true, nameof(AssetId));
            }
        }
        #endregion

        public BaseDirtyCheckModel FetchCheckModel()
	    {
	        return this.CreateCheckModel();
	    }
    }
}

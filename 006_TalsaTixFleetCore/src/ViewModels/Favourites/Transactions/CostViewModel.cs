/*
 * Holds one cost transaction as a bindable list item, with its cost type and any recurring-cost
 * link. It turns its fields into display strings: an amount with the transaction currency and a
 * trip time in the user's language. Setting Date also fills StartTimeIsoDTStr, the string that
 * TimeValue hands to Utility.ToTripTimeString. The edit command opens the costs editor for this
 * record only when HasEditPermission is true, passing the asset id and cost id.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using TalsaTix.Fleet.Common;
    using TalsaTix.Fleet.Common.Models;
    using TalsaTix.Fleet.Data.Settings;
    using TalsaTix.Fleet.Language;
    using TalsaTix.Fleet.Utilities;
    using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
    using MvvmCross.Commands;
    using MvvmCross.Logging;
    using MvvmCross.Navigation;

    public class CostViewModel : BaseViewModel, ITripDataModel
    {
        private readonly ITimeFormatUtil _timeFormatUtil;
        private readonly IUserSettings _userSettings;

        private decimal? _amount;
        private long _assetId;
        private string _baseCurrency;
        private string _comments;
        private DateTimeOffset _date;
        private double _exchangeRate;
        private string _frequency;
        private long _id;
        private RecurringCostEntity _recurringCostEntry;
        private long? _recurringCostId;
        private ModelCurrencyTypeItemEntity _transactionCurrency;

        public CostViewModel(ITimeFormatUtil timeFormatUtil, IUserSettings userSettings, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;
        }

        /// <summary>
        /// A plain auto-property with no change notification, so a view bound to it will not see
        /// later assignments.
        /// </summary>
        public ModelZonedDateTime StartDate { get; set; }

        public decimal? Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public long AssetId
        {
            get => _assetId;
            set => SetProperty(ref _assetId, value);
        }

        public string BaseCurrency
        {
            get => _baseCurrency;
            set => SetProperty(ref _baseCurrency, value);
        }

        public string Comments
        {
            get => _comments;
            set => SetProperty(ref _comments, value);
        }

        public DateTimeOffset Date
        {
            get => _date;
            set
            {
                _date = value;
                // A default date skips the update, leaving any earlier time string in place.
                if (value != default)
                {
                    // Uses the offset's own clock fields, without conversion, formatted as short
                    // date and short time in the current thread culture, joined by a comma.
                    StartTimeIsoDTStr = $"{value.DateTime.ToShortDateString()}, {value.DateTime.ToShortTimeString()}";

                }

                // Raised manually since the field bypasses SetProperty, which also means it fires
                // when the same date is assigned again.
                RaisePropertyChanged(() => Date);
            }
        }

        public double ExchangeRate
        {
            get => _exchangeRate;
            set => SetProperty(ref _exchangeRate, value);
        }

        public string Frequency
        {
            get => _frequency;
            set => SetProperty(ref _frequency, value);
        }

        public long Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public RecurringCostEntity RecurringCostEntry
        {
            get => _recurringCostEntry;
            set => SetProperty(ref _recurringCostEntry, value);
        }

        public long? RecurringCostId
        {
            get => _recurringCostId;
            set => SetProperty(ref _recurringCostId, value);
        }

        public ModelCurrencyTypeItemEntity TransactionCurrency
        {
            get => _transactionCurrency;
            set => SetProperty(ref _transactionCurrency, value);
        }

        private string _costTypeId;
        public string CostTypeId
        {
            get => _costTypeId;
            set => SetProperty(ref _costTypeId, value);
        }

        private string _costTypeDescription;
        public string CostTypeDescription
        {
            get => _costTypeDescription;
            set => SetProperty(ref _costTypeDescription, value);
        }

        private long _tripId;
        public long TripId
        {
            get => _tripId;
            set => SetProperty(ref _tripId, value);
        }

        private string _startTimeIsoDTStr;
        public string StartTimeIsoDTStr
        {
            get => _startTimeIsoDTStr;
            set => SetProperty(ref _startTimeIsoDTStr, value);
        }

        private bool _hasEditPermission;
        public bool HasEditPermission
        {
            get => _hasEditPermission;
            set => SetProperty(ref _hasEditPermission, value);
        }

        /// <summary>
        /// Fills the Amount format resource with the currency code, or with an empty string when no
        /// transaction currency is set.
        /// </summary>
        public string AmountLabel => string.Format(LanguageResolver.Amount, TransactionCurrency != null ? TransactionCurrency.CurrencyCode : string.Empty);

        /// <summary>
        /// Prefixes the currency symbol to the amount in the current culture, falling back to "0"
        /// when Amount is null. For example, symbol "£" with 12.75 gives "£12.75".
        /// </summary>
        public string AmountValue => $"{(TransactionCurrency != null ? TransactionCurrency.CurrencySymbol : string.Empty)}{(Amount.HasValue ? Amount.Value.ToString() : "0")}";

        public string TimeLabel => LanguageResolver.Time;

        /// <summary>
        /// Builds the culture from the user's language setting. CultureInfo.GetCultureInfo throws
        /// for a name it does not know.
        /// </summary>
        public string TimeValue => Utility.ToTripTimeString(StartTimeIsoDTStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));

        public string CostTypeLabel => LanguageResolver.CostType;

        private MvxAsyncCommand _editCostCommand;

        public ICommand EditCostCommand => _editCostCommand ?? (_editCostCommand = new MvxAsyncCommand(DoEditCostAsync));

        private async Task DoEditCostAsync()
        {
            // Without edit permission the command completes without navigating.
            if (HasEditPermission)
            {
                // The order matters: asset id first, then cost id, as the costs editor receives
                // the list.
                var id = new List<long> { AssetId, Id };
                // ConfigureAwait(false) lets the method finish off the UI context, and nothing
                // after the navigation touches bindable state.
                await NavigationService.Navigate<CostsViewModel, List<long>>(id).ConfigureAwait(false);
            }
        }
    }

}

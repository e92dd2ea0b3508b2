/*
 * Holds one fuel purchase as a bindable list item and turns its raw fields into display strings.
 * These are an amount with the transaction currency, a trip time in the user's language, and a
 * litres or gallons label taken from the unit of measure. Setting Date also fills
 * StartTimeIsoDTStr, the string that TimeValue passes to Utility.ToTripTimeString, so Date must be
 * set before the time is shown. The edit command opens the fuel purchase editor for this record
 * only when HasEditPermission is true, passing the asset and purchase ids.
 */
namespace TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel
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

    public class FuelPurchaseItemViewModel : BaseViewModel, ITripDataModel
    {
        private readonly ITimeFormatUtil _timeFormatUtil;
        private readonly IUserSettings _userSettings;

        private decimal? _amount;
        private long _assetId;
        private ModelCurrencyTypeItemEntity _baseCurrency;
        private DateTimeOffset _date;
        private double _exchangeRate;
        private string _frequency;
        private long _id;
        private double _litres;
        private string _location;
        private ModelOdometerEntity _odometer;
        private ModelCurrencyTypeItemEntity _transactionCurrency;
        private string _type;

        public FuelPurchaseItemViewModel(ITimeFormatUtil timeFormatUtil, IUserSettings userSettings, IMvxLogProvider logProvider, IMvxNavigationService navigationService) : base(logProvider, navigationService)
        {
            _timeFormatUtil = timeFormatUtil;
            _userSettings = userSettings;
        }

        /// <summary>
        /// A plain auto-property: assigning it raises no change notification, unlike the backed
        /// properties below.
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

        public ModelCurrencyTypeItemEntity BaseCurrency
        {
            get => _baseCurrency;
            set => SetProperty(ref _baseCurrency, value);
        }

        public DateTimeOffset Date
        {
            get => _date;
            set
            {
                _date = value;
                // A default date leaves StartTimeIsoDTStr unchanged, so clearing the date keeps
                // showing the previous time.
                if (value != default)
                {
                    // DateTime takes the offset's own clock fields without conversion. They are
                    // formatted in the current thread culture as short date then short time,
                    // joined by a comma.
                    StartTimeIsoDTStr = $"{value.DateTime.ToShortDateString()}, {value.DateTime.ToShortTimeString()}";
                }

                // Raised by hand because the field is written directly rather than through
                // SetProperty, so the event fires even when the value is unchanged.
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

        public double Litres
        {
            get => _litres;
            set => SetProperty(ref _litres, value);
        }

        public string Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public ModelOdometerEntity Odometer
        {
            get => _odometer;
            set => SetProperty(ref _odometer, value);
        }

        public ModelCurrencyTypeItemEntity TransactionCurrency
        {
            get => _transactionCurrency;
            set => SetProperty(ref _transactionCurrency, value);
        }

        public string Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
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
        /// Must be set, with a non-null Unit, before VolumeLabel is read, since VolumeLabel
        /// dereferences both.
        /// </summary>
        public ModelUnitOfMeasureEntity Volume { get; set; }

        /// <summary>
        /// The Amount resource is a format string that takes the currency code. With no transaction
        /// currency, the code is empty.
        /// </summary>
        public string AmountLabel => string.Format(LanguageResolver.Amount, TransactionCurrency != null ? TransactionCurrency.CurrencyCode : string.Empty);

        /// <summary>
        /// The currency symbol followed by the amount in the current culture, or "0" when Amount is
        /// null. For example, symbol "€" and 40.5 give "€40.5".
        /// </summary>
        public string AmountValue => $"{(TransactionCurrency != null ? TransactionCurrency.CurrencySymbol : string.Empty)}{(Amount.HasValue ? Amount.Value.ToString() : "0")}";

        public string TimeLabel => LanguageResolver.Time;

        /// <summary>
        /// The culture comes from the user's language setting, and CultureInfo.GetCultureInfo
        /// throws if that name is not a known culture.
        /// </summary>
        public string TimeValue => Utility.ToTripTimeString(StartTimeIsoDTStr, _timeFormatUtil, CultureInfo.GetCultureInfo(_userSettings.LanguageToUse));


        public string VolumeLabel
        {
            get
            {
                // Matched in lower case: "l" and any unrecognised unit give litres, and the four
                // gallon spellings give gallons. For example, "Gal (US)" becomes "gal (us)" and
                // shows the gallons label.
                switch (Volume.Unit.ToLower())
                {
                    case "l": return LanguageResolver.LitresLabel;
                    case "gal":
                    case "gal (us)":
                    case "g":
                    case "g (us)": return LanguageResolver.GallonsLabel;
                    default: return LanguageResolver.LitresLabel;
                }
            }
        }

        private MvxAsyncCommand _editFuelCommand;

        public ICommand EditFuelCommand => _editFuelCommand ?? (_editFuelCommand = new MvxAsyncCommand(DoEditFuelAsync));

        private async Task DoEditFuelAsync()
        {
            // Without edit permission the command does nothing.
            if (HasEditPermission)
            {
                // The editor receives the asset id first and the purchase id second, so it must
                // read the list in that order.
                var id = new List<long> { AssetId, Id };
                await NavigationService.Navigate<FuelPurchaseViewModel, List<long>>(id);
            }
        }
    }
}

/*
 * Records one fuel purchase for an asset: a zoned date, a fuel type as text, an odometer reading,
 * a volume, an amount with transaction and base currencies and an exchange rate, and location
 * text.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook
{
    public class ModelFuelPurchaseEntry : ModelBase
    {
        public long Id { get; set; }
        public long AssetId { get; set; }
        public ModelZonedDateTime Date { get; set; }
        public string Type { get; set; }
        public ModelCurrencyTypeItem BaseCurrency { get; set; }
        public ModelOdometer Odometer { get; set; }
        public ModelVolume Volume { get; set;  }
        public ModelCurrencyTypeItem TransactionCurrency { get; set; }
        public double ExchangeRate { get; set; }
        /// <summary>
        /// Not nullable, so an amount that was never set reads as zero rather than as missing.
        /// </summary>
        public decimal Amount { get; set; }
        public string Location { get; set; }
    }
}

/*
 * Records one fuel purchase for an asset: the amount paid, litres with a volume unit, an odometer
 * reading, location and type, and base and transaction currencies with the exchange rate between
 * them.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using System;

namespace TalsaTix.Fleet.Common
{
    public class FuelPurchaseEntity
    {
        /// <summary>
        /// Unlike CostEntity.Amount this is not nullable, so an unset amount reads as zero.
        /// </summary>
        public decimal Amount { get; set; }
        public long AssetId { get; set; }
        public ModelCurrencyTypeItemEntity BaseCurrency { get; set; }
        public ModelZonedDateTime Date { get; set; }
        public double ExchangeRate { get; set; }
        public long Id { get; set; }
        public double Litres { get; set; }
        public string Location { get; set; }
        public ModelOdometerEntity Odometer { get; set; }
        public ModelCurrencyTypeItemEntity TransactionCurrency { get; set; }
        public string Type { get; set; }
        public ModelUnitOfMeasureEntity Volume { get; set; }

        public ModelZonedDateTime StartDate { get; set; }
    }
}

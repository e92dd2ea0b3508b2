/*
 * Records one cost against an asset. It holds a zoned date, the cost type, an amount in a
 * transaction currency with an exchange rate to a base currency, comments, and optional
 * recurring-cost details.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook
{
    [Serializable]
    public class ModelCostEntry : ModelBase
    {
        public long Id { get; set; }
        public long AssetId { get; set; }
        public ModelZonedDateTime Date { get; set; }
        public string CostTypeDescription { get; set; }
        public long CostTypeId { get; set; }
        public ModelCurrencyTypeItem BaseCurrency { get; set; }
        public ModelCurrencyTypeItem TransactionCurrency { get; set; }
        public double ExchangeRate { get; set; }
        /// <summary>
        /// Nullable, unlike ModelFuelPurchaseEntry.Amount, so an entry can exist with no amount.
        /// </summary>
        public decimal? Amount { get; set; }
        public string Comments { get; set; }
        /// <summary>
        /// Null when the cost does not recur. RecurringCostEntry holds the schedule itself.
        /// </summary>
        public long? RecurringCostId { get; set; }
        public string Frequency { get; set; }
        public ModelRecurringCostEntry RecurringCostEntry { get; set; }
    }
}

/*
 * Carries one cost record for an asset: an optional amount, base and transaction currencies with
 * an exchange rate, dates, a cost type, and an optional link to a recurring cost entry.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Fleet.Common
{
    public class CostEntity
    {
        /// <summary>
        /// Nullable, so a missing amount stays distinct from a real amount of zero.
        /// </summary>
        public decimal? Amount { get; set; }
        public long AssetId { get; set; }
        public ModelCurrencyTypeItemEntity BaseCurrency { get; set; }
        public string Comments { get; set; }
        public ModelZonedDateTime Date { get; set; }
        public double ExchangeRate { get; set; }
        public string Frequency { get; set; }
        public long Id { get; set; }
        public RecurringCostEntity RecurringCostEntry { get; set; }
        /// <summary>
        /// Null when the cost has no recurring id; the full entry is a separate property, and
        /// nothing here keeps the two in step.
        /// </summary>
        public long? RecurringCostId { get; set; }
        public ModelCurrencyTypeItemEntity TransactionCurrency { get; set; }
        public string CostTypeDescription { get; set; }
        public string CostTypeId { get; set; }
        public ModelZonedDateTime StartDate { get; set; }
    }
}

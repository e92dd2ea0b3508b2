/*
 * Records one cost against an asset and driver, with its cost type, currencies and exchange rate.
 * It can be linked to a recurring cost both by id and by an embedded entry.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Logbook
{
    [Serializable]
    public class DtoCostEntry : DtoBase
    {
        public Int64 Id { get; set; }
        public Int64 AssetId { get; set; }
        public Int64 DriverId { get; set; }
        public DtoZonedDateTime Date { get; set; }
        public String CostTypeDescription { get; set; }
        public Int64 CostTypeId { get; set; }
        public DtoCurrencyType BaseCurrency { get; set; }
        public DtoCurrencyType TransactionCurrency { get; set; }
        /// <summary>
        /// Held as Double while Amount is Decimal, so conversions talsatix the two types.
        /// </summary>
        public Double ExchangeRate { get; set; }
        /// <summary>
        /// Nullable, unlike the fuel purchase amount, so a cost can be sent without an amount.
        /// </summary>
        public Decimal? Amount { get; set; }
        public String Comments { get; set; }
        public Int64? RecurringCostId { get; set; }
        public string Frequency { get; set; }
        public DtoRecurringCostEntry RecurringCostEntry { get; set; }

    }
}

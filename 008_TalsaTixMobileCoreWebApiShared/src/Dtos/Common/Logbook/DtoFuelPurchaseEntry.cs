/*
 * Records one fuel purchase for an asset and driver. It holds the odometer reading and volume as
 * unit-of-measure objects, the transaction and base currencies, and an exchange rate.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Logbook
{
    [Serializable]
    public class DtoFuelPurchaseEntry : DtoBase
    {
        public Int64 Id { get; set; }
        public Int64 AssetId { get; set; }
        public Int64 DriverId { get; set; }
        public DtoZonedDateTime Date { get; set; }
        public String Type { get; set; }
        public DtoCurrencyType BaseCurrency { get; set; }
        public DtoOdometer Odometer { get; set; }
        public DtoVolume Volume { get; set; }
        public DtoCurrencyType TransactionCurrency { get; set; }
        public Double ExchangeRate { get; set; }
        /// <summary>
        /// Not nullable, so an unset amount arrives as zero rather than as missing.
        /// </summary>
        public Decimal Amount { get; set; }
        public String Location { get; set; }
    }
}

using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    /// <summary>
    /// Amount is a Double in currency units, unlike the cent integers on the detail and transaction
    /// DTOs; do not talsatix the two without scaling by 100.
    /// </summary>
    [Serializable]
    public class DtoSubscriptionStatement: DtoBase
    {
        public long OrgId { get; set; }
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public string SubscriptionReferenceNumber { get; set; }
        public int AssetCount { get; set; }
        public DateTime Date { get; set; }
        public DateTime PurchaseDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime From { get; set; }
        /// <summary>
        /// Null when the period has no end.
        /// </summary>
        public DateTime? To { get; set; }
        public byte SubscriptionTerm { get; set; }
        public Double Amount { get; set; }
        public string CurrencyCode { get; set; }
    }
}

/*
 * One statement transaction in whole cents, with balances before and after, item name, kind,
 * types, a success flag and a memo. The nullable amounts keep a missing value apart from zero: a
 * null discount is distinct from a discount of 0.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionStatementTransaction : DtoBase
    {
        public long OrgId { get; set; }
        public int AmountInCents { get; set; }
        public DateTime DataCreated { get; set; }
        public int? DiscountAmountInCents { get; set; }
        public int EndingBalanceInCents { get; set; }
        public string ItemName { get; set; }
        public int? OriginalAmountInCents { get; set; }
        public string Kind { get; set; }
        public int StartingBalanceInCents { get; set; }
        public int? TaxableAmountInCents { get; set; }
        public int? TaxAmountInCents { get; set; }
        public string TransactionType { get; set; }
        public string Type { get; set; }
        public bool Success { get; set; }
        public string Memo { get; set; }
    }
}

/*
 * Full statement for a subscription: customer names and email, lifecycle timestamps, starting,
 * ending and total balances in cents, currency and product, billing date, and the statement's
 * events and transactions. There is no constructor, so Events and Transactions are null on a new
 * instance and must be assigned before anything is added.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionStatementDetail : DtoBase
    {
        public long OrgId { get; set; }
        public long Id { get; set; }
        public long SubscriptionId { get; set; }
        public string CustomerFirstName { get; set; }
        public string CustomerLastName { get; set; }
        public string CustomerEmailAddress { get; set; }
        public DateTime? DateClosed { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateAppended { get; set; }
        public DateTime? SettledAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// The balances are independent ints, and nothing here checks that ending equals starting
        /// plus total, for example 1500 + 499 against 1999.
        /// </summary>
        public int StartingBalanceInCents { get; set; }
        public int EndingBalanceInCents { get; set; }
        public int TotalInCents { get; set; }
        public string CurrencyCode { get; set; }
        public string Product { get; set; }
        public DateTime BillingDate { get; set; }
        public List<DtoSubscriptionStatementEvent> Events { get; set; }
        public List<DtoSubscriptionStatementTransaction> Transactions { get; set; }
    }
}

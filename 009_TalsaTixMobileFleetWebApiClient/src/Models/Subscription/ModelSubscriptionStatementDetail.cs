/*
 * Details a billing statement: the customer's name and email, its created, appended, settled,
 * closed and updated times, starting, ending and total balances in cents, and lists of events and
 * transactions. Event rows carry a key and a message. Transaction rows carry amounts in cents,
 * kind and type strings, a success flag and a memo.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionStatementDetail : ModelBase
    {
        public long OrgId { get; set; }

        public long Id { get; set; }

        public long SubscriptionId { get; set; }

        public string CustomerFirstName { get; set; }

        public string CustomerLastName { get; set; }

        public string CustomerEmailAddress { get; set; }

        /// <summary>
        /// DateClosed and SettledAt are nullable, so an open or unsettled statement leaves them
        /// null.
        /// </summary>
        public DateTime? DateClosed { get; set; }

        public DateTime DateCreated { get; set; }

        public DateTime DateAppended { get; set; }

        public DateTime? SettledAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public int StartingBalanceInCents { get; set; }

        public int EndingBalanceInCents { get; set; }

        public int TotalInCents { get; set; }

        public string CurrencyCode { get; set; }

        public string Product { get; set; }

        public DateTime BillingDate { get; set; }

        /// <summary>
        /// Events and Transactions get no value from a constructor, so they are null until assigned
        /// and readers have to check for null.
        /// </summary>
        public IList<ModelSubscriptionStatementEvent> Events { get; set; }

        public IList<ModelSubscriptionStatementTransaction> Transactions { get; set; }
    }

    public class ModelSubscriptionStatementEvent : ModelBase
    {
        public long Id { get; set; }

        public DateTime DateCreated { get; set; }

        public string Key { get; set; }

        public string Message { get; set; }
    }

    public class ModelSubscriptionStatementTransaction : ModelBase
    {
        public long OrgId { get; set; }

        public int AmountInCents { get; set; }

        public DateTime DataCreated { get; set; }

        // Optionals
        public int? DiscountAmountInCents { get; set; }

        public int EndingBalanceInCents { get; set; }

        public string ItemName { get; set; }

        /// <summary>
        /// The nullable cent fields separate a missing amount from zero; for example, a null tax
        /// amount is not the same as a tax amount of 0.
        /// </summary>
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

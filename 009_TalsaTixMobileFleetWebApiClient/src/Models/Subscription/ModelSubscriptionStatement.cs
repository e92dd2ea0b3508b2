/*
 * Summarises one subscription statement: the subscription and its reference number, the asset
 * count, statement, purchase, expiry and period dates, the term, and an amount with its currency
 * code.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionStatement : ModelBase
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
        /// To is nullable, so a statement period can have no end date.
        /// </summary>
        public DateTime? To { get; set; }

        public CoreEnums.SubscriptionTerm SubscriptionTerm { get; set; }

        /// <summary>
        /// Amount is a double, unlike the int fields counted in cents on the other subscription
        /// models.
        /// </summary>
        public double Amount { get; set; }

        public string CurrencyCode { get; set; }
    }
}

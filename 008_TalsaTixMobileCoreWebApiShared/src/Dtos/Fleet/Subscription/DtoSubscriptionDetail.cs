/*
 * One subscription's state and quantities: ids, name, creation time, optional next assessment and
 * expiry, a byte state and term, total cost in cents, and total versus available counts for two
 * kinds of subscription. Nothing here keeps the available counts at or below the totals.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionDetail : DtoBase
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public string SubscriptionName { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? NextAssessmentDateTime { get; set; }
        public byte State { get; set; }
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// Whole cents in an int: 12999 means 129.99, and the ceiling is 2,147,483,647 cents.
        /// </summary>
        public int TotalSubscriptionCostInCents { get; set; }
        public int SelfInstallSubscriptionQuantity { get; set; }
        public int SelfInstallSubscriptionAvailableQuantity { get; set; }
        public int TamperProofSubscriptionQuantity { get; set; }
        public int TamperProofSubscriptionAvailableQuantity { get; set; }
        public byte SubscriptionTerm { get; set; }
    }
}

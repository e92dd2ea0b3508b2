/*
 * Describes one subscription for an organisation: its name, state, term and creation time,
 * optional next assessment and expiry dates, total cost in cents, and total and available
 * quantities for self-install and tamper-proof units.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionDetail : ModelBase
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public string SubscriptionName { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime? NextAssessmentDateTime { get; set; }
        public CoreEnums.SubscriptionState State { get; set; }
        public DateTime? ExpiryDate { get; set; }
        /// <summary>
        /// Cost is held as whole cents in an int; for example, 1999 stands for 19.99.
        /// </summary>
        public int TotalSubscriptionCostInCents { get; set; }
        public int SelfInstallSubscriptionQuantity { get; set; }
        public int SelfInstallSubscriptionAvailableQuantity { get; set; }
        public int TamperProofSubscriptionQuantity { get; set; }
        public int TamperProofSubscriptionAvailableQuantity { get; set; }
        public CoreEnums.SubscriptionTerm SubscriptionTerm { get; set; }
    }
}

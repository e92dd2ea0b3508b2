/*
 * Aggregates an organisation's subscriptions by kind. For self-install and tamper-proof units it
 * gives the next available subscription id and component handle, and the total and available
 * quantities.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionSummary : ModelBase
    {
        public long OrgId { get; set; }

        public string NextAvailableSelfInstallComponentHandle { get; set; }

        public string NextAvailableTamperProofComponentHandle { get; set; }

        public long NextAvailableSelfInstallSubscriptionId { get; set; }

        public long NextAvailableTamperProofSubscriptionId { get; set; }

        public int TotalSelfInstallSubscriptionQuantity { get; set; }

        /// <summary>
        /// Nothing in this class checks that an available quantity stays at or below its total.
        /// </summary>
        public int TotalSelfInstallSubscriptionAvailableQuantity { get; set; }

        public int TotalTamperProofSubscriptionQuantity { get; set; }

        public int TotalTamperProofSubscriptionAvailableQuantity { get; set; }
    }
}

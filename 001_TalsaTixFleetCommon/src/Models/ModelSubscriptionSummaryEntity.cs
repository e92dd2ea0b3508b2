/*
 * Summarises an organisation's self-install and tamper-proof subscriptions, giving for each kind
 * the next available component handle and subscription id.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelSubscriptionSummaryEntity : BasicEntity
    {
        public long OrgId { get; set; }
        public string NextAvailableSelfInstallComponentHandle { get; set; }
        public string NextAvailableTamperProofComponentHandle { get; set; }
        public long NextAvailableSelfInstallSubscriptionId { get; set; }
        public long NextAvailableTamperProofSubscriptionId { get; set; }
        public int TotalSelfInstallSubscriptionQuantity { get; set; }
        /// <summary>
        /// Available counts are stored apart from totals; nothing here enforces that one is at most
        /// the other.
        /// </summary>
        public int TotalSelfInstallSubscriptionAvailableQuantity { get; set; }
        public int TotalTamperProofSubscriptionQuantity { get; set; }
        public int TotalTamperProofSubscriptionAvailableQuantity { get; set; }
    }
}

/*
 * Organisation-wide subscription totals, plus the next available component handle and subscription
 * id for each of the two subscription kinds. The id fields are non-nullable longs, so an unfilled
 * next id reads as 0 rather than null.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionSummary : DtoBase
    {
        public long OrgId { get; set; }
        public string NextAvailableSelfInstallComponentHandle { get; set; }
        public string NextAvailableTamperProofComponentHandle { get; set; }
        public long NextAvailableSelfInstallSubscriptionId { get; set; }
        public long NextAvailableTamperProofSubscriptionId { get; set; }
        public int TotalSelfInstallSubscriptionQuantity { get; set; }
        public int TotalSelfInstallSubscriptionAvailableQuantity { get; set; }
        public int TotalTamperProofSubscriptionQuantity { get; set; }
        public int TotalTamperProofSubscriptionAvailableQuantity { get; set; }
    }
}

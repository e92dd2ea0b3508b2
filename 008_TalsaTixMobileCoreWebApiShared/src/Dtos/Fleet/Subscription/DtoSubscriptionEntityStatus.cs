/*
 * Links an entity and device to a subscription with a byte status. The IMEI is held as a long,
 * which fits a 15-digit number but drops any leading zeros.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionEntityStatus : DtoBase
    {
        public long OrgId { get; set; }
        public long SubscriptionId { get; set; }
        public string SubscriptionName { get; set; }
        public long Imei { get; set; }
        public long EntityId { get; set; }
        public string DeviceType { get; set; }
        public byte SubscriptionStatus { get; set; }
    }
}

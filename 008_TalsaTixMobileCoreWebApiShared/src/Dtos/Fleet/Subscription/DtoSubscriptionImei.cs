/*
 * Device record for a subscription: the IMEI as a long, the entity id and byte type, the device
 * type and a component handle. DtoSubscriptionImeiAssetDetail extends it.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionImei : DtoBase
    {
        public long OrgId { get; set; }
        public long SubscriptionId { get; set; }
        public long Imei { get; set; }
        public long EntityId { get; set; }
        public byte EntityType { get; set; }
        public string DeviceType { get; set; }
        public string ComponentHandle { get; set; }
    }
}

/*
 * Links a device, identified by an IMEI stored as a long, and an entity to a subscription,
 * together with the device type and the subscription's current state.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionEntityStatus : ModelBase
    {
        public long OrgId { get; set; }

        public long SubscriptionId { get; set; }

        public string SubscriptionName { get; set; }

        public long Imei { get; set; }

        public long EntityId { get; set; }

        public string DeviceType { get; set; }

        public CoreEnums.SubscriptionState SubscriptionStatus { get; set; }
    }
}

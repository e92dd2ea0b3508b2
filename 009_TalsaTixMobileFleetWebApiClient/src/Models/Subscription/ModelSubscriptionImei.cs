/*
 * Ties a device IMEI and an entity to a subscription, with the entity type, device type and
 * component handle. The derived class adds the asset description, registration number, asset type
 * and site name.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Subscription
{
    public class ModelSubscriptionImei : ModelBase
    {
        public long OrgId { get; set; }

        public long SubscriptionId { get; set; }

        public long Imei { get; set; }

        public long EntityId { get; set; }

        public CoreEnums.EntityType EntityType { get; set; }

        public string DeviceType { get; set; }

        public string ComponentHandle { get; set; }
    }

    /// <summary>
    /// Inherits every IMEI field, so an asset detail can be used wherever a ModelSubscriptionImei
    /// is expected.
    /// </summary>
    public class ModelSubscriptionImeiAssetDetail : ModelSubscriptionImei
    {
        public string Description { get; set; }

        public string RegistrationNumber { get; set; }

        public string AssetType { get; set; }

        public string SiteName { get; set; }
    }
}

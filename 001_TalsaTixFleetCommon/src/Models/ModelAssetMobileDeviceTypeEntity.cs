/*
 * Describes an asset's mobile device type as a selectable item; Name always returns Description,
 * and Selected starts false.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelAssetMobileDeviceTypeEntity
    {
        public long Id { get; set; }
        public long ConfigGroupId { get; set; }
        public long MobileDeviceId { get; set; }
        public string Description { get; set; }
        public string Name => Description;
        public bool Selected { get; set; } = false;
    }
}

/*
 * Device details for an asset: ids, ImeiNumber, configuration group, odometer and event
 * thresholds. Two flags tell whether thresholds exist and whether the default thresholds are used.
 * The empty constructor leaves all nested models null.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets
{
    public class ModelAssetDeviceDetail : ModelBase
    {
        public ModelAssetDeviceDetail()
        {
        }
        
        public long Id { get; set; }
        public long MobileDeviceId { get; set; }
        public long ConfigGroupId { get; set; } 
        public string ImeiNumber { get; set; }
        public ModelOdometer Odometer { get; set; }
        public bool HasEventThresholds { get; set; }
        public bool UsingDefaultEventThresholds { get; set; }
        public ModelAssetDeviceEventThreshold EventThresholds { get; set; }
    }
}

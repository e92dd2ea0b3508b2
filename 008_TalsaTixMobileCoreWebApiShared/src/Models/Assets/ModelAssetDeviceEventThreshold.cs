/*
 * Groups an asset device's event thresholds for speeding, over-revving, harsh acceleration and
 * harsh braking. The last two share the ModelAcceleration type.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets
{
    public class ModelAssetDeviceEventThreshold : ModelBase
    {
        public ModelAssetDeviceEventThreshold()
        {
        }
        
        public long Id { get; set; }       
        public ModelSpeed Speeding { get; set; }
        public ModelAcceleration HarshAcceleration { get; set; }
        public ModelRevving OverRevving { get; set; }
        public ModelAcceleration HarshBraking { get; set; }
    }
}

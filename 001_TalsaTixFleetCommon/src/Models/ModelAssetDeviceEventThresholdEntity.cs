/*
 * Groups an asset device's event thresholds, each a unit-and-value string pair; harsh acceleration
 * and harsh braking share one type.
 */
namespace TalsaTix.Fleet.Common.Models
{
    public class ModelAssetDeviceEventThresholdEntity
    {
        public long Id { get; set; }
        public ModelSpeedEntity Speeding { get; set; }
        public ModelAccelerationEntity HarshAcceleration { get; set; }
        public ModelRevvingEntity OverRevving { get; set; }
        public ModelAccelerationEntity HarshBraking { get; set; }
    }
}

/*
 * Describes the device fitted to an asset: its ids, config group, IMEI number, odometer and event
 * thresholds.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;

namespace TalsaTix.Fleet.Common.Models
{
    public class AssetDeviceDetailEntity
    {
        public long Id { get; set; }
        public long MobileDeviceId { get; set; }
        public long ConfigGroupId { get; set; }
        public string ImeiNumber { get; set; }

        public ModelOdometerEntity Odometer { get; set; }
        /// <summary>
        /// Nothing ties these flags to EventThresholds, which stays null unless assigned, so check
        /// the object itself before reading it.
        /// </summary>
        public bool HasEventThresholds { get; set; }
        public bool UsingDefaultEventThresholds { get; set; }
        public ModelAssetDeviceEventThresholdEntity EventThresholds { get; set; }
    }
}

/*
 * Serializable device settings for an asset: the linked mobile device and config group ids, the
 * IMEI, the odometer and the event thresholds. Two flags tell whether thresholds exist and whether
 * defaults apply.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoAssetDeviceDetail : DtoBase
    {
        public DtoAssetDeviceDetail()
        {
        }

        #region Properties

        public long Id { get; set; }

        public long MobileDeviceId { get; set; }

        public long ConfigGroupId { get; set; }

        public string ImeiNumber { get; set; }

        public DtoOdometer Odometer { get; set; }

        public bool HasEventThresholds { get; set; }

        public bool UsingDefaultEventThresholds { get; set; }

        public DtoAssetDeviceEventThreshold EventThresholds { get; set; }

        #endregion Properties
    }
}

/*
 * Serializable set of driving-event limits for a device: speeding, over-revving, harsh
 * acceleration and harsh braking. The last two share the DtoAcceleration type.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoAssetDeviceEventThreshold : DtoBase
    {
        public DtoAssetDeviceEventThreshold()
        {
        }

        #region Properties

        public long Id { get; set; }

        public DtoSpeed Speeding { get; set; }

        public DtoAcceleration HarshAcceleration { get; set; }

        public DtoRevving OverRevving { get; set; }

        public DtoAcceleration HarshBraking { get; set; }

        #endregion Properties
    }
}

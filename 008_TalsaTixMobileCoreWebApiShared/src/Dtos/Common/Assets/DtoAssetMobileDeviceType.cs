/*
 * Serializable pairing of a mobile device id and a config group id with a description. It has no
 * behaviour.
 */
using System;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoAssetMobileDeviceType : DtoBase
    {
        public DtoAssetMobileDeviceType()
        {
        }

        public long Id { get; set; }

        public long ConfigGroupId { get; set; }

        public long MobileDeviceId { get; set; }

        public string Description { get; set; }
    }
}

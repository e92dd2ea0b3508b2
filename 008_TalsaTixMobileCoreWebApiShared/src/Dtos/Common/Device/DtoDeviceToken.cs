/*
 * Serializable device token record: account, application, platform, token and device key.
 * BaseConverters.ToIdentifier joins the application id, device key and account id into one
 * identifier.
 */
using System;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Device
{
    [Serializable]
    public class DtoDeviceToken : DtoBase
    {
        public DtoDeviceToken()
        {
        }

        #region Properties

        public long AccountId { get; set; }

        public string ApplicationId { get; set; }

        public string MobilePlatformType { get; set; }

        public string DeviceToken { get; set; }

        public string DeviceKey { get; set; }

        #endregion Properties
    }
}

/*
 * Adds asset description, registration, asset type and site name to the IMEI record. It repeats
 * [Serializable] because that attribute is not inherited.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Fleet.Subscription
{
    [Serializable]
    public class DtoSubscriptionImeiAssetDetail : DtoSubscriptionImei
    {
        public string Description { get; set; }
        public string RegistrationNumber { get; set; }
        public string AssetType { get; set; }
        public string SiteName { get; set; }
    }
}

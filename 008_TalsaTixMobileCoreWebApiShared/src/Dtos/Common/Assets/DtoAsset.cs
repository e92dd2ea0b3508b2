/*
 * Serializable summary of one asset. It holds organisation and site ids, display fields, a
 * fuel-consumption target, the asset type and the default driver.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoAsset : DtoBase
    {
        public DtoAsset()
        {
            // AssetType begins null, so anything reading it must handle a missing type.
            AssetType = null;
        }

        public long Id { get; set; }

        public long OrgId { get; set; }

        public long SiteId { get; set; }

        public string Name { get; set; }

        public string RegistrationNo { get; set; }

        public string ImageUrl { get; set; }

        public string Type { get; set; }

        public string Icon { get; set; }

        public string IconColour { get; set; }

        /// <summary>
        /// Nullable, so null can stand for no value rather than zero.
        /// </summary>
        public int? FmVehicleId { get; set; }

        public string FleetNumber { get; set; }

        public bool IsTabsBeacon { get; set; }

        public DtoConsumption TargetFuelConsumption { get; set; }

        public DtoAssetType AssetType { get; set; }

        public bool IsCommissioned { get; set; }

        /// <summary>
        /// DefaultDriverId is a plain long, so an unset driver reads as zero, not null.
        /// </summary>
        public long DefaultDriverId { get; set; }

        public string DefaultDriverName { get; set; }
    }
}

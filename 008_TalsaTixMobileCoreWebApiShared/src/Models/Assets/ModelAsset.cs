/*
 * Summary model of a fleet asset. It holds the organisation and site ids, display fields, target
 * fuel consumption, asset type, commissioning state and default driver.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets
{
    public class ModelAsset : ModelBase
    {
        /// <summary>
        /// TargetFuelConsumption is created here, so it is never null on a new asset, unlike in
        /// ModelAssetDetail. IsImageByteArray is set to false, which is the same as the bool
        /// default.
        /// </summary>
        public ModelAsset()
        {
            TargetFuelConsumption = new ModelConsumption();
            IsImageByteArray = false;
        }
            
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long SiteId { get; set; }        
        public string Name { get; set; }
        public string RegistrationNo { get; set; }
        public string ImageUrl { get; set; }
        public string Icon { get; set; }
        public string IconColour { get; set; }
        public string FmVehicleId { get; set; }
        public string FleetNumber { get; set; }
        public bool IsTabsBeacon { get; set; }
        public ModelConsumption TargetFuelConsumption { get; set; }
        public ModelAssetType AssetType { get; set; }
        public bool IsImageByteArray { get; set; }
        public bool IsCommissioned { get; set; }
        public long DefaultDriverId { get; set; }
        public string DefaultDriverName { get; set; }
    }
}

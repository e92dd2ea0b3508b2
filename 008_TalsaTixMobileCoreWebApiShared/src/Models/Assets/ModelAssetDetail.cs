/*
 * Full view of an asset. It adds vehicle identity fields, fuel type, odometer, country,
 * configuration group, driver details and notes to the fields it shares with ModelAsset.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Assets
{
    public class ModelAssetDetail : ModelBase
    {
        /// <summary>
        /// Only the two flags are set here, both to their default of false. TargetFuelConsumption
        /// and the other nested models stay null until assigned.
        /// </summary>
        public ModelAssetDetail()
        {
            IsImageByteArray = false;
            HasImage = false;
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
        /// <summary>
        /// Unlike DefaultDriverId in ModelAsset, the driver id here is a string. It sits alongside
        /// the HasDriverIdChanged flag.
        /// </summary>
        public string DriverId { get; set; }
        public bool HasDriverIdChanged { get; set; }
        public string DriverName { get; set; }
        public ModelAssetType AssetType { get; set; }
        public ModelFuelType FuelType { get; set; }
        /// <summary>
        /// AssetImage holds the image as a string, next to ImageUrl and the IsImageByteArray and
        /// HasImage flags.
        /// </summary>
        public string AssetImage { get; set; }
        public string Colour { get; set; }
        public string VinNumber { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Year { get; set; }
        public bool IsVinNumberMatched { get; set; }
        public ModelOdometer Odometer { get; set; }
        public string EngineNumber { get; set; }
        public bool IsConnectedTrailer { get; set; }
        public ModelCountry Country { get; set; }
        public ModelConfigGroup ConfigGroup { get; set; }
        public string TalsaTixAccountNumber { get; set; }
        public string AdditionalMobileDevice { get; set; }
        public string Notes { get; set; }
        public bool IsImageByteArray { get; set; }
        public bool HasImage { get; set; }
        public bool IsCommissioned { get; set; }
        public bool HasUSARulesetInUse { get; set; }
    }
}

/*
 * Holds one asset's data as a plain bag of settable properties: identity and site placement,
 * display details for lists and cards, UI flags such as selection and edit mode, and a block of
 * registration, fuel, odometer, country and configuration details. The class has no behaviour and
 * no validation, so reference-typed members stay null and numeric ones stay zero until a caller
 * sets them.
 */
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Fleet.Common
{
    public class AssetEntity
    {
        public long Id { get; set; }
        public long OrgId { get; set; }
        public long SiteId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public string AssetImage { get; set; }
        public bool HasImage { get; set; }
        public string Icon { get; set; }
        public string IconColour { get; set; }
        /// <summary>
        /// Nullable, so an unset value is null rather than being mistaken for a vehicle id of zero.
        /// </summary>
        public short? FmVehicleId { get; set; }
        public string FleetNumber { get; set; }
        public bool Selected { get; set; }
        public string AssociatedName { get; set; }
        public string CardName { get; set; }
        public bool IsTabsBeacon { get; set; }
        public bool IsEditMode { get; set; }
        public string Description { get; set; }
        public string SiteName { get; set; }
        public string DriverId { get; set; }
        public string DriverName { get; set; }

        //  Additional Details
        public AssetTypeEntity AssetType { get; set; }
        public string VinNumber { get; set; }
        public string RegistrationNo { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Year { get; set; }
        public FuelTypeEntity FuelType { get; set; }
        public ModelConsumption TargetFuelConsumption { get; set; }
        public string Colour { get; set; }
        public ModelOdometerEntity Odometer { get; set; }
        public string EngineNumber { get; set; }
        public ModelCountry Country { get; set; }
        public ModelConfigGroup ConfigGroup { get; set; }
        public string TalsaTixAccountNumber { get; set; }
        public string AdditionalMobileDevice { get; set; }
        public string Notes { get; set; }
        public bool IsCommissioned { get; set; }
        public bool IsImageByteArray { get; set; }
        public bool HasUSARulesetInUse { get; set; }
        /// <summary>
        /// A non-nullable long, so an asset with no default driver reads as zero, while
        /// DefaultDriverName can still be null.
        /// </summary>
        public long DefaultDriverId { get; set; }
        public string DefaultDriverName { get; set; }
        public CoreEnums.SubscriptionState SubscriptionStatus { get; set; }
    }
}

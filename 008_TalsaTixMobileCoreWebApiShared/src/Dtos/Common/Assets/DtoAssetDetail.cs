/*
 * Serializable full record of one asset. It adds driver assignment, fuel type, vehicle
 * identification, odometer, country, config group and image flags to the summary fields. It has no
 * behaviour beyond the constructor defaults.
 */
using System;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;


namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Assets
{
    [Serializable]
    public class DtoAssetDetail : DtoBase
    {
        public DtoAssetDetail()
        {
            IsImageByteArray = false;
            // Both image flags start false, so a new record claims no image and no byte-array form
            // until a caller sets them.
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

        public int? FmVehicleId { get; set; }

        public string FleetNumber { get; set; }

        public bool IsTabsBeacon { get; set; }

        public DtoConsumption TargetFuelConsumption { get; set; }

        /// <summary>
        /// Unlike DefaultDriverId on the summary asset, this id is nullable, so null can mean no
        /// driver. HasDriverIdChanged sits beside it as a separate flag.
        /// </summary>
        public long? DriverId { get; set; }

        public bool HasDriverIdChanged { get; set; }

        public string DriverName { get; set; }

        public DtoAssetType AssetType { get; set; }

        public DtoFuelType FuelType { get; set; }

        public string AssetImage { get; set; }

        public string Colour { get; set; }

        public string VinNumber { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// Year is held as text, like Make and Model.
        /// </summary>
        public string Year { get; set; }

        public string CreatedBy { get; set; }

        /// <summary>
        /// CreatedDate is a non-nullable DateTime, so an unset value is DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        public bool IsVinNumberMatched { get; set; }

        public DtoOdometer Odometer { get; set; }

        public string EngineNumber { get; set; }

        public bool IsConnectedTrailer { get; set; }

        public DtoCountry Country { get; set; }

        public DtoConfigGroup ConfigGroup { get; set; }

        public string TalsaTixAccountNumber { get; set; }

        public string AdditionalMobileDevice { get; set; }

        public string Notes { get; set; }

        public bool IsImageByteArray { get; set; }

        public bool HasImage { get; set; }

        public bool IsCommissioned { get; set; }

        public bool HasUsaRuleSetInUse { get; set; }
    }
}

/*
 * Describes one asset: ids, image address, description, fleet and registration numbers, a
 * local-creation flag and an optional inspection type.
 */
namespace ValroLio.VehicleInspection.Mobile.Models
{
    public class AssetModel
    {
        public long AssetId { get; set; }

        public string AssetImageUrl { get; set; }

        public string Description { get; set; }

        public string FleetNumber { get; set; }

        public long OrganisationId { get; set; }

        public string RegistrationNumber { get; set; }

        public bool IsLocallyCreated { get; set; }

        /// <summary>
        /// Null when no inspection type is set.
        /// </summary>
        public int? RequestedInspectionType { get; set; }
    }
}

/*
 * Links one template to one asset within an organisation, by id only.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto
{
    public class TemplateAssetDto
    {
        public long TemplateId { get; set; }

        public long AssetId { get; set; }

        public long OrganisationId { get; set; }
    }
}

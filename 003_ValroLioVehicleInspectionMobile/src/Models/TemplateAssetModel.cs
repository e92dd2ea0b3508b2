/*
 * Record that links a template identifier to an asset within an organisation.
 */
namespace ValroLio.VehicleInspection.Mobile.Models;

public class TemplateAssetModel
{
    public long TemplateId { get; set; }
    public long AssetId { get; set; }
    public long OrganisationId { get; set; }
}

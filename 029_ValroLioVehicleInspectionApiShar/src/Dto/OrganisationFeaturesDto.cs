/*
 * Holds, for one organisation, a single boolean feature flag.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class OrganisationFeaturesDto
{
    public long OrganisationId { get; set; }

    public bool CyroNexEasyCheckAllowed { get; set; }
}

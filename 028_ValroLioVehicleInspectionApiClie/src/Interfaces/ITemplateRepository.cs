/*
 * Reads templates for an organisation: the templates linked to one asset, all of the
 * organisation's templates, and the template-to-asset link records.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface ITemplateRepository
    {
        Task<List<TemplateDto>> GetTemplatesByAssetIdAsync(long orgId, long assetId);
        Task<List<TemplateDto>> GetTemplatesByOrgIdAsync(long orgId);
        Task<List<TemplateAssetDto>> GetTemplatesAssetLinksByOrgIdAsync(long orgId);
    }
}

/*
 * Reads the feature settings of one organisation as a single asynchronous result.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IOrganisationFeaturesRepository
    {
        Task<OrganisationFeaturesDto> GetOrganisationFeaturesAsync(long orgId);
    }
}

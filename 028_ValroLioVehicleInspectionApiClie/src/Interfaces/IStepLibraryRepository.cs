/*
 * Reads step library entries for an organisation, either the whole library or only the entries
 * matching a list of step library ids.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IStepLibraryRepository
    {
        Task<List<StepLibraryDto>> GetStepLibraryByStepIdsAsync(long orgId, List<long> stepLibraryIds);
        Task<List<StepLibraryDto>> GetStepLibraryByOrgIdAsync(long orgId);
    }
}

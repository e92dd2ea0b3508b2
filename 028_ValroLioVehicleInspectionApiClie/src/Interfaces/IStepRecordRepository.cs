/*
 * Fetches one step record of an organisation by its step record id.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IStepRecordRepository
    {
        Task<StepRecordDto> GetStepRecordByStepIdAsync(long orgId, long stepRecordId);
    }
}

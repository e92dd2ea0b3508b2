/*
 * Reads the maintenance settings of one organisation asynchronously, returning a single settings
 * object.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IMaintenanceSettingsRepository
    {
        Task<MaintenanceSettingsDto> GetMaintenanceSettingsAsync(long orgId);
    }
}

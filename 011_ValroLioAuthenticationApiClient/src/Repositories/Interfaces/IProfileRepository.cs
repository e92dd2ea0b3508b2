/*
 * Contract for reading a driver's profile within a given organisation.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using System.Threading.Tasks;

namespace ValroLio.Authentication.Api.Client.Repositories.Interfaces
{
    public interface IProfileRepository
    {
         Task<DriverProfileDto> GetDriveProfileAsync(long driverId, long organisationId);
    }
}

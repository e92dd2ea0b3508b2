/*
 * Contract for driver profiles keyed by driver and organisation id, read synchronously from local
 * storage or fetched asynchronously.
 */
using ValroLio.Authentication.Api.Shared.Dto;

namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IProfileService
{
    DriverProfileDto GetDriverProfileFromLocalStorage(long driverId, long organisationId);

    Task<DriverProfileDto> GetDriverProfileAsync(long driverId, long organisationId);
}

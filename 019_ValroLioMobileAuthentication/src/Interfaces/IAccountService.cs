/*
 * Contract for fetching the current user's account list and one driver's enabled status.
 */
using ValroLio.Authentication.Api.Shared.Dto;

namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IAccountService
{
    Task<List<AccountDto>> GetAccountListAsync();

    Task<DriverEnabledDto> GetDriverEnabled(long driverId);
}

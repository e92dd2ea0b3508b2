/*
 * Declares asynchronous account lookups that each take a JWT string: listing accounts, and
 * checking a driver's enabled status by id.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.Authentication.Api.Shared.Interfaces
{
    public interface IAccountService
    {
        Task<List<AccountDto>> GetAccountList(string jwt);

        Task<DriverEnabledDto> GetDriverEnabled(string jwt, long driverId);

    }
}

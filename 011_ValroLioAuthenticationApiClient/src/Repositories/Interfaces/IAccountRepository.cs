/*
 * Contract for reading the account list and a driver's enabled status from the authentication API.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.Authentication.Api.Client.Repositories.Interfaces
{
    public interface IAccountRepository
    {
        Task<List<AccountDto>> GetAccountList();

        Task<DriverEnabledDto> GetDriverEnabled(long driverId);
    }
}

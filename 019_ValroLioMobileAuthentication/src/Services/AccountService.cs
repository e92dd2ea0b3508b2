/*
 * Passes account queries straight through to the account repository of the injected authentication
 * API client and returns each result unchanged, holding no state beyond that client.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Text.Json;
using ValroLio.Authentication.Api.Client;
using ValroLio.Authentication.Api.Client.Repositories;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.Interfaces;
using static ValroLio.Mobile.Authentication.Interfaces.IAccountService;

namespace ValroLio.Mobile.Authentication.Services
{
    internal class AccountService : IAccountService
    {
        readonly IAuthenticationApiClient _client;

        public AccountService(
            IAuthenticationApiClient client
            ){
            _client = client;
        }

        public async Task<List<AccountDto>> GetAccountListAsync()
        {
            return await _client.AccountRepository.GetAccountList();
        }

        /// <summary>
        /// Returns whatever the repository reports for the given driver id, with no validation or
        /// caching added here.
        /// </summary>
        public async Task<DriverEnabledDto> GetDriverEnabled(long driverId)
        {
            return await _client.AccountRepository.GetDriverEnabled(driverId);
        }
    }
}

/*
 * Calls the authentication API's account endpoints. Each method joins the base URL, the route
 * prefix and a relative path with "/", then passes a request factory to HttpRetries, which sends
 * the GET and returns the response body as the DTO.
 */
using ValroLio.Authentication.Api.Client.Repositories.Interfaces;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Config.Api.Shared.Extensions;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValroLio.Authentication.Api.Client.Repositories
{
    internal class AccountRepository : RestRepositoryBase, IAccountRepository
    {
        public AccountRepository(string apiUrl, string applicationName, ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "accounts", apiUrl, serializer, httpClient, httpRetries)
        { }

        public async Task<List<AccountDto>> GetAccountList()
        {
            // string.Join adds no slash handling, so a base URL ending in "/" yields a double
            // slash.
            var route = string.Join("/", ApiUrl, RoutePrefix, "list");

            // The lambda builds a new request for each attempt because an HttpRequestMessage
            // cannot be sent twice; ConfigureAwait(false) avoids resuming on the caller's context.
            return await HttpRetries.GetAsync<List<AccountDto>>(() => NewGetRequest(route))
                                    .ConfigureAwait(false);
        }

        public async Task<DriverEnabledDto> GetDriverEnabled(long driverId)
        {
            // The driver id is formatted as a string and given with the template to
            // RouteBuilder.SetQueryParameters, whose result forms the last part of the route.
            var route = string.Join("/", ApiUrl, RoutePrefix, RouteBuilder.SetQueryParameters("driver/{driverId}/status", new Dictionary<string, string>
            {
                { "driverId", $"{driverId}" },
            }));

            return await HttpRetries.GetAsync<DriverEnabledDto>(() => NewGetRequest(route))
                                    .ConfigureAwait(false);
        }
    }
}

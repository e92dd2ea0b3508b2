/*
 * Fetches temporary credentials with a GET to the 'credentials' route and returns them as a
 * TempCredentialsDto.
 */
using System.Net.Http;
using System.Threading.Tasks;
using ValroLio.Logging.Api.Client.Interfaces;
using ValroLio.Logging.Api.Shared.Dto;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;

namespace ValroLio.Logging.Api.Client.Repositories
{
    internal sealed class SecurityTokenRepository : RestRepositoryBase, ISecurityTokenRepository
    {
        public SecurityTokenRepository(string apiUrl, string applicationName, ISerializer serializer, HttpClient httpClient,
            HttpRetries httpRetries) : base(applicationName, "securitytoken", apiUrl, serializer, httpClient, httpRetries) {}

        public async Task<TempCredentialsDto> GetTempCredentialsAsync()
        {
            // No parameters enter the route, so every call requests
            // ApiUrl/RoutePrefix/credentials; with 'api' and 'securitytoken' that is
            // 'api/securitytoken/credentials'.
            var route = string.Join(
                "/",
                ApiUrl,
                RoutePrefix,
                "credentials");

            return await HttpRetries.GetAsync<TempCredentialsDto>(
                    () => NewGetRequest(route))
                .ConfigureAwait(false);
        }
    }
}

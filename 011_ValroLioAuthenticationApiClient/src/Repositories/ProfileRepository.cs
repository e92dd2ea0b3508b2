/*
 * Fetches a driver's profile for one organisation from the authentication API. It builds the route
 * from the base URL, the route prefix and a template holding both ids, then lets HttpRetries
 * perform the GET and deserialize the DTO.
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
    internal class ProfileRepository : RestRepositoryBase, IProfileRepository
    {
        public ProfileRepository(string apiUrl, string applicationName, ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "profile", apiUrl, serializer, httpClient, httpRetries)
        { }

        public async Task<DriverProfileDto> GetDriveProfileAsync(long driverId, long organisationId)
        {
            // Both ids are converted to strings and passed with the template to
            // RouteBuilder.SetQueryParameters, whose output becomes the final route segment.
            var route = string.Join("/", ApiUrl, RoutePrefix,
                        RouteBuilder.SetQueryParameters("driver/{driverId}/organisation/{organisationId}",
                        new Dictionary<string, string>
                        {
                            { "driverId", $"{driverId}" },
                            { "organisationId", $"{organisationId}" }
                        }
            ));

            // A new request is created for every retry attempt, since a sent request message
            // cannot be reused.
            return await HttpRetries.GetAsync<DriverProfileDto>(() => NewGetRequest(route))
                                    .ConfigureAwait(false);
        }
    }
}

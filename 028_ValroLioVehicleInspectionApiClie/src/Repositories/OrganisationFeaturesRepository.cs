/*
 * Fetches the feature settings of one organisation as an OrganisationFeaturesDto. It builds an
 * orgId route once, logs it at Debug, and lets HttpRetries send a GET made by NewGetRequest.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ValroLio.Config.Api.Shared.Extensions;
using ValroLio.VehicleInspection.Api.Client.Interfaces;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;

namespace ValroLio.VehicleInspection.Api.Client.Repositories
{
    internal class OrganisationFeaturesRepository : RestRepositoryBase, IOrganisationFeaturesRepository
    {
        private readonly ILogger<OrganisationFeaturesRepository> _logger;

        public OrganisationFeaturesRepository(ILogger<OrganisationFeaturesRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "organisationfeatures", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<OrganisationFeaturesDto> GetOrganisationFeaturesAsync(long orgId)
        {
            // The trailing comma in the dictionary initialiser is legal C# and adds no entry;
            // orgId is the only placeholder.
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("organisationfeatures/orgId/{orgId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                    }));
            // The route is passed as a structured-logging argument, so it is kept under the name
            // "route"; the string is built even when Debug output is off.
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<OrganisationFeaturesDto>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

/*
 * REST implementation of ITemplateRepository. Each of its three methods builds a route from
 * ApiUrl, RoutePrefix and a relative path with the ids filled in, logs it at debug level, and
 * sends a GET through HttpRetries. The reply is deserialized into a list of template or
 * template-asset records.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ValroLio.Config.Api.Shared.Extensions;
using ValroLio.VehicleInspection.Api.Client.Interfaces;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using Microsoft.Extensions.Logging;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;

namespace ValroLio.VehicleInspection.Api.Client.Repositories
{
    internal class TemplateRepository : RestRepositoryBase, ITemplateRepository
    {
        private ILogger<TemplateRepository> _logger;
        public TemplateRepository(ILogger<TemplateRepository> logger, string apiUrl, string applicationName, ISerializer serializer,
            System.Net.Http.HttpClient httpClient, HttpRetries httpRetries) : base(applicationName, "templates", apiUrl: apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<List<TemplateDto>> GetTemplatesByAssetIdAsync(long orgId, long assetId)
        {
            // For orgId 7 and assetId 12, the path template
            // templates/orgId/{orgId}/assetId/{assetId} receives "7" and "12" as the values for
            // those two keys.
            var route = string.Join("/", new[] { ApiUrl, RoutePrefix, "templates/orgId/{orgId}/assetId/{assetId}".ToQueryParameters(new Dictionary<string, string> { { "orgId", $"{orgId}" }, { "assetId", $"{assetId}" } }) });

            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<TemplateDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        public async Task<List<TemplateDto>> GetTemplatesByOrgIdAsync(long orgId)
        {
            // Unlike the other two methods, this relative path has no leading templates segment,
            // so the route is ApiUrl, then RoutePrefix, then orgId/{orgId}.
            var route = string.Join("/", new[] { ApiUrl, RoutePrefix, "orgId/{orgId}".ToQueryParameters(new Dictionary<string, string> { { "orgId", $"{orgId}" } }) });

            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<TemplateDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        public async Task<List<TemplateAssetDto>> GetTemplatesAssetLinksByOrgIdAsync(long orgId)
        {
            // Link records come from the templateassetlinks path and are deserialized as
            // TemplateAssetDto rather than TemplateDto.
            var route = string.Join("/", new[] { ApiUrl, RoutePrefix, "templateassetlinks/orgId/{orgId}".ToQueryParameters(new Dictionary<string, string> { { "orgId", $"{orgId}" } }) });

            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<TemplateAssetDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

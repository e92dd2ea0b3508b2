/*
 * Approves, declines and lists open issues on the remote API. Approve and decline send the whole
 * OpenIssueDto in a PUT to a fixed route and only need the call to succeed. The list query builds
 * an orgId/assetId route and turns a GET response into OpenIssueDto items.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using ValroLio.VehicleInspection.Api.Client.Interfaces;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Serialization;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.Config.Api.Shared.Extensions;

namespace ValroLio.VehicleInspection.Api.Client.Repositories
{
    internal sealed class OpenIssueRepository: RestRepositoryBase, IOpenIssueRepository
    {
        private readonly ILogger<OpenIssueRepository> _logger;


        public OpenIssueRepository(ILogger<OpenIssueRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "OpenIssue", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<OpenIssueDto> ApproveOpenIssueAsync(OpenIssueDto openIssue)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix, "approve");
            _logger.LogDebug("Calling remote: {route}", route);
            // Any result of ExecuteWithSuccessAsync is discarded, so no response body reaches the
            // caller.
            await HttpRetries.ExecuteWithSuccessAsync(() => NewPutRequest(route, openIssue)).ConfigureAwait(false);
            // The returned object is the same instance the caller passed in, unchanged by this
            // method, so callers see none of the remote side's changes on it.
            return openIssue;
        }

        public async Task<OpenIssueDto> DeclineOpenIssueAsync(OpenIssueDto openIssue)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix, "decline");
            _logger.LogDebug("Calling remote: {route}", route);

            // Mirrors ApproveOpenIssueAsync except for the final "decline" segment.
            await HttpRetries.ExecuteWithSuccessAsync(() => NewPutRequest(route, openIssue)).ConfigureAwait(false);
            return openIssue;
        }

        public async Task<List<OpenIssueDto>> GetOpenIssuesByAssetIdAsync(long orgId, long assetId)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("orgId/{orgId}/assetId/{assetId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "assetId", assetId.ToString() }
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<OpenIssueDto>>(() => NewGetRequest(route)).ConfigureAwait(false); 
        }
    }
}

/*
 * Fetches comment lists from the remote API, either for an open issue or for a step record, both
 * scoped by organisation id. Both methods share one pattern: build the route string once, log it
 * at Debug level, then let HttpRetries issue a GET through a request factory. The result is a list
 * of the matching comment DTO type.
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
    internal sealed class CommentRepository : RestRepositoryBase, ICommentRepository
    {
        private readonly ILogger<CommentRepository> _logger;
        public CommentRepository(ILogger<CommentRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "comment", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<List<OpenIssueCommentDto>> GetCommentsByOpenIssueIdAsync(long orgId, long openIssueId)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("comment/orgId/{orgId}/openIssueId/{openIssueId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "openIssueId", openIssueId.ToString() },
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await HttpRetries.GetAsync<List<OpenIssueCommentDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        public async Task<List<StepRecordCommentDto>> GetCommentsByStepRecordIdAsync(long orgId, long stepRecordId)
        {
            // Same shape as the open-issue lookup, with stepRecordId in place of openIssueId; the
            // dictionary key is spelled exactly as the {stepRecordId} placeholder in the template,
            // and the two must stay in step if either is renamed.
            var route = string.Join("/", ApiUrl, RoutePrefix,
               RouteBuilder.ToQueryParameters("comment/orgId/{orgId}/stepRecordId/{stepRecordId}",
                   new Dictionary<string, string>
                   {
                        { "orgId", orgId.ToString() },
                        { "stepRecordId", stepRecordId.ToString() },
                   }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<StepRecordCommentDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

/*
 * Fetches one step record over REST. The org and step record ids are filled into a relative path,
 * which is joined with ApiUrl and RoutePrefix by slashes, logged at debug level and sent as a GET
 * through HttpRetries.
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
    internal class StepRecordRepository : RestRepositoryBase, IStepRecordRepository
    {
        private ILogger<StepRecordRepository> _logger;
        public StepRecordRepository(ILogger<StepRecordRepository> logger, string apiUrl, string applicationName, ISerializer serializer,
            System.Net.Http.HttpClient httpClient, HttpRetries httpRetries) : base(applicationName, "steprecord", apiUrl: apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<StepRecordDto> GetStepRecordByStepIdAsync(long orgId, long stepRecordId)
        {
            // Each dictionary key matches a placeholder name in the path, so each id is supplied
            // under the name that ToQueryParameters is asked to fill.
            var route = string.Join("/", new[] { ApiUrl, RoutePrefix, "steprecord/orgId/{orgId}/stepRecordId/{stepRecordId}".ToQueryParameters(new Dictionary<string, string> { { "orgId", $"{orgId}" }, { "stepRecordId", $"{stepRecordId}" } }) });

            _logger.LogDebug("Calling remote: {route}", route);
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await HttpRetries.GetAsync<StepRecordDto>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

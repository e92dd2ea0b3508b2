/*
 * REST implementation of IStepLibraryRepository built on RestRepositoryBase. Each method joins
 * ApiUrl, RoutePrefix and a relative path with slashes, logs the route at debug level, and hands a
 * request factory to HttpRetries. The reply is deserialized as a list of step library entries.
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
    internal class StepLibraryRepository : RestRepositoryBase, IStepLibraryRepository
    {
        private ILogger<StepLibraryRepository> _logger;
        public StepLibraryRepository(ILogger<StepLibraryRepository> logger, string apiUrl, string applicationName, ISerializer serializer,
            System.Net.Http.HttpClient httpClient, HttpRetries httpRetries) : base(applicationName, "steplibrary", apiUrl: apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<List<StepLibraryDto>> GetStepLibraryByStepIdsAsync(long orgId, List<long> stepLibraryIds)
        {
            // This id-filtered lookup builds the same route as GetStepLibraryByOrgIdAsync, so the
            // only difference between the two methods is the request built below.
            var route = string.Join("/", new[] { ApiUrl, RoutePrefix, "steplibrary/orgId/{orgId}".ToQueryParameters(new Dictionary<string, string> { { "orgId", $"{orgId}" } }) });

            _logger.LogDebug("Calling remote: {route}", route);
            // A POST request carrying stepLibraryIds is used instead of a GET. Passing a lambda
            // lets HttpRetries create the request anew each time it calls it.
            return await HttpRetries.GetAsync<List<StepLibraryDto>>(() => NewPostRequest(route, stepLibraryIds)).ConfigureAwait(false);
        }

        public async Task<List<StepLibraryDto>> GetStepLibraryByOrgIdAsync(long orgId)
        {
            var route = string.Join("/", new[] { ApiUrl, RoutePrefix, "steplibrary/orgId/{orgId}".ToQueryParameters(new Dictionary<string, string> { { "orgId", $"{orgId}" } }) });

            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<StepLibraryDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

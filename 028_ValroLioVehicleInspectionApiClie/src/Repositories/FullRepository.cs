/*
 * Fetches the full inspection history of one asset from the vehicle inspection API. The route
 * joins ApiUrl, RoutePrefix and a path template. The template is filled from the organisation,
 * asset and limit values. The route is logged and then requested through the base class's retry
 * helper, which returns the body as a list of inspection DTOs.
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
    /// <summary>
    /// Reads the full inspection history of one asset, under the "full" prefix.
    /// </summary>
    internal sealed class FullRepository : RestRepositoryBase, IFullRepository
    {
        private readonly ILogger<FullRepository> _logger;
        public FullRepository(ILogger<FullRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "full", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<List<FullInspectionDto>> GetFullInspectionHistoryAsync(long orgId, long assetId, int inspectionLimit)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("fullinspectionhistory/orgId/{orgId}/assetId/{assetId}/inspectionLimit/{inspectionLimit}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "assetId", assetId.ToString() },
                        { "inspectionLimit", inspectionLimit.ToString() },
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            // A factory is passed rather than one request, so the helper can build a new message
            // each time it calls it; an HttpRequestMessage can be sent only once.
            return await HttpRetries.GetAsync<List<FullInspectionDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

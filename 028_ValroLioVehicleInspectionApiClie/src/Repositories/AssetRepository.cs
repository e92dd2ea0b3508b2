/*
 * Reads asset lists and single-asset details from a remote REST API for one organisation. Each
 * method builds its route once from ApiUrl, RoutePrefix and a templated path. The path's
 * placeholders are spelled the same as the keys of the dictionary passed with it. Each method then
 * logs the route at Debug level and hands HttpRetries a factory that creates a GET request,
 * getting back the requested DTO type. No state is kept between calls beyond the logger and what
 * the base class holds.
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
    internal class AssetRepository : RestRepositoryBase, IAssetRepository
    {
        private readonly ILogger<AssetRepository> _logger;

        public AssetRepository(ILogger<AssetRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "assets", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<List<TrailerDto>> GetTrailersWithInspectionTemplatesAsync(long orgId)
        {
            // string.Join puts a single "/" between the parts and trims nothing, so ApiUrl "A",
            // prefix "assets" and path "P" give "A/assets/P", and an ApiUrl ending in "/" would
            // yield a doubled slash.
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("trailers/orgId/{orgId}/list",
                    new Dictionary<string, string>
                    {
                        {"orgId", orgId.ToString()}
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            // The lambda calls NewGetRequest anew each time HttpRetries invokes it and reuses only
            // the route string built above, so no request object is shared between invocations.
            return await HttpRetries.GetAsync<List<TrailerDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        public async Task<List<VehicleDto>> GetVehiclesWithInspectionTemplatesAsync(long orgId)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("vehicles/orgId/{orgId}/list",
                    new Dictionary<string, string>
                    {
                        {"orgId", orgId.ToString()}
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<VehicleDto>>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        public async Task<VehicleDto> GetVehicleDetailsByIdAsync(long orgId, long assetId)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("vehicles/orgId/{orgId}/assetId/{assetId}",
                    new Dictionary<string, string>
                    {
                        {"orgId", orgId.ToString()},
                        {"assetId", assetId.ToString()}
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<VehicleDto>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

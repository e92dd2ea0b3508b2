/*
 * Reads and submits vehicle inspections through the remote API, scoped by organisation and usually
 * by asset. Every method builds its route once, logs it at Debug and passes HttpRetries.GetAsync a
 * request factory. The single, latest and history lookups and the last-synced summaries all follow
 * this path. The history query, both summary queries and the submission send their filter or
 * payload DTO as the body of a POST made by NewPostRequest, while still getting a typed result
 * from GetAsync. The two GetLastSyncedInspectionSummariesAsync overloads differ in route and body.
 * One puts a single assetId in the route and sends a SyncDateFilterDto. The other ends in a fixed
 * "assetIds" segment and sends a LastSyncedInspectionSummaryDto.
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
    internal sealed class InspectionRepository : RestRepositoryBase, IInspectionRepository
    {
        private readonly ILogger<InspectionRepository> _logger;
        public InspectionRepository(ILogger<InspectionRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "inspection", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<InspectionResultDto> GetInspectionByIdAsync(long orgId, long inspectionId)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("orgId/{orgId}/inspectionId/{inspectionId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "inspectionId", inspectionId.ToString() }
                    }));
            _logger.LogDebug("Calling remote: {route}", route);

            return await HttpRetries.GetAsync<InspectionResultDto>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        public async Task<InspectionResultDto> GetLatestInspectionByAssetIdAsync(long orgId, long assetId)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("latest/orgId/{orgId}/assetId/{assetId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "assetId", assetId.ToString() }
                    }));
            _logger.LogDebug("Calling remote: {route}", route);

            return await HttpRetries.GetAsync<InspectionResultDto>(() => NewGetRequest(route)).ConfigureAwait(false);
        }

        /// <summary>
        /// The date range is not part of the route but travels in the POST body; the template
        /// differs from GetInspectionByIdAsync's only in using an assetId segment instead of
        /// inspectionId.
        /// </summary>
        public async Task<List<InspectionResultDto>> GetInspectionHistoryByDateAsync(long orgId, long assetId, DateRangeFilterDto dateRange)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("orgId/{orgId}/assetId/{assetId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "assetId", assetId.ToString() }
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<InspectionResultDto>>(() => NewPostRequest(route, dateRange)).ConfigureAwait(false);        
        }

        /// <summary>
        /// Same route shape as the latest-inspection lookup but under a "lastsynced" segment, with
        /// the SyncDateFilterDto sent as the POST body.
        /// </summary>
        public async Task<List<InspectionSummaryDto>> GetLastSyncedInspectionSummariesAsync(long orgId, long assetId, SyncDateFilterDto dateRange)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("lastsynced/orgId/{orgId}/assetId/{assetId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                        { "assetId", assetId.ToString() }
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<InspectionSummaryDto>>(() => NewPostRequest(route, dateRange)).ConfigureAwait(false);
        }

        public async Task<List<InspectionSummaryDto>> GetLastSyncedInspectionSummariesAsync(long orgId, LastSyncedInspectionSummaryDto dto)
        {
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("lastsynced/orgId/{orgId}/assetIds",
                    new Dictionary<string, string>
                    {
                        {"orgId", orgId.ToString()},
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            return await HttpRetries.GetAsync<List<InspectionSummaryDto>>(() => NewPostRequest(route, dto)).ConfigureAwait(false);
        }

        public async Task<InspectionResultDto> PostInspection(InspectionResultDto inspectionDto)
        {
            // No placeholders are needed here, so the path is joined directly without
            // RouteBuilder.
            var route = string.Join("/", ApiUrl, RoutePrefix, "postinspection");
            _logger.LogDebug("Calling remote: {route}", route);

            // Callers get the object GetAsync produces, not the inspectionDto argument they passed
            // in.
            return await HttpRetries.GetAsync<InspectionResultDto>(() => NewPostRequest(route, inspectionDto)).ConfigureAwait(false);
        }
    }
}

/*
 * Fetches one organisation's maintenance settings as a single MaintenanceSettingsDto from the
 * remote API. It builds the route once from ApiUrl, RoutePrefix and an orgId template, logs it at
 * Debug, then lets HttpRetries send a GET built by NewGetRequest.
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
    internal class MaintenanceSettingsRepository : RestRepositoryBase, IMaintenanceSettingsRepository
    {
        private readonly ILogger<MaintenanceSettingsRepository> _logger;

        public MaintenanceSettingsRepository(ILogger<MaintenanceSettingsRepository> logger, string apiUrl, string applicationName,
            ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
            : base(applicationName, "maintenancesettings", apiUrl, serializer, httpClient, httpRetries)
        {
            _logger = logger;
        }

        public async Task<MaintenanceSettingsDto> GetMaintenanceSettingsAsync(long orgId)
        {
            // orgId is turned into text with ToString before insertion because the dictionary
            // holds strings only.
            var route = string.Join("/", ApiUrl, RoutePrefix,
                RouteBuilder.ToQueryParameters("maintenancesettings/orgId/{orgId}",
                    new Dictionary<string, string>
                    {
                        { "orgId", orgId.ToString() },
                    }));
            _logger.LogDebug("Calling remote: {route}", route);
            // No check is made on the result here; whatever GetAsync yields is returned as is.
            return await HttpRetries.GetAsync<MaintenanceSettingsDto>(() => NewGetRequest(route)).ConfigureAwait(false);
        }
    }
}

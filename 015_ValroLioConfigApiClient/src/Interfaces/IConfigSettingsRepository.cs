/*
 * Repository contract for reading settings, that is environments, data centres, Sollazo services
 * and internal services, returned as shared DTOs.
 */
using ValroLio.Config.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.Config.Api.Client.Interfaces
{
    public interface IConfigSettingsRepository
    {
        Task<SollazoAppConfigurations> GetSollazoServicesByEnvironmentAsync(string environmentName);
        Task<SollazoServicesCollection> GetSollazoServicesAsync();
        Task<string[]> GetAvailableDataCentersAsync();
        Task<string[]> GetAvailableEnvironmentsAsync();
        Task<InternalServiceCollection> GetInternalServicesAsync();
        /// <summary>
        /// This returns a plain list of ServiceConfig, the input ToServiceDefinitions takes.
        /// </summary>
        Task<List<ServiceConfig>> GetInternalServicesByDataCentreAsync(string dataCentreName);
    }
}

/*
 * Service contract giving environment names and the CurrentConfig model for one named environment.
 */
using ValroLio.Config.Models;
using System.Threading.Tasks;

namespace ValroLio.Config.Api.Client.Interfaces
{
    public interface IConfigService
    {
        Task<string[]> GetAvailableEnvironmentsAsync();
        Task<CurrentConfig> GetSollazoServicesByEnvironmentAsync(string environment);
    }
}

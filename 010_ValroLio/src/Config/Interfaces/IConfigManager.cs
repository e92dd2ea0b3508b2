/*
 * Defines environment handling: reading and changing the current environment, checking or loading
 * it online or offline, listing available environments and resolving a service key to a URL.
 */
using System.Threading.Tasks;

namespace ValroLio.Config.Interfaces
{
    public interface IConfigManager
    {
        string Environment { get; }

        Task ChangeEnvironmentAsync(string environment);

        Task<bool> CheckCurrentEnvironmentAsync(bool isOnline);

        Task<string[]> GetAvailableEnvironmentsAsync();

        Task<bool> LoadCurrentEnvironmentAsync(bool isOnline);

        bool ServiceTryGet(string key, out string url);
    }
}

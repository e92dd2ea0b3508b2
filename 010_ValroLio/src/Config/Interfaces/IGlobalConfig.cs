/*
 * Defines the global configuration holder, which exposes app options, the current configuration
 * and its hash, the selected environment, and flags for configured state and required refresh.
 * Configuration can be loaded, saved, replaced with a new CurrentConfig, reset for an environment
 * and validated. Service values can also be looked up by key.
 */
using ValroLio.Config.Constants;
using ValroLio.Config.Models;
using ValroLio.Core.Configuration;
using System.Threading;
using System.Threading.Tasks;

namespace ValroLio.Config.Interfaces
{
    public interface IGlobalConfig
    {
        AppOptions Options { get; }

        CurrentConfig Current { get; }

        bool Configured { get; }

        string Environment { get; }

        bool RequiresRefresh { get; }

        string CurrentHash { get; }

        void ChangeEnvironment(string environment);

        bool IsValid();

        Task LoadConfigAsync(CancellationToken cancellationToken);

        void Reset(string environment);

        Task SaveConfigAsync(CancellationToken cancelltionToken);

        Task SaveConfigAsync(CurrentConfig config, CancellationToken cancelltionToken);

        bool ServicesTryGet(string key, out string value);

        Task UpdateCurrentConfigAsync(CurrentConfig current, CancellationToken cancellationToken);
    }
}

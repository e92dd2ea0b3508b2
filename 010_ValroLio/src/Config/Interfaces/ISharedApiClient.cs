/*
 * Defines a client that applies a ConfigUpdatedMessage to configuration and supports cancellation.
 */
using ValroLio.Config.Messages;
using System.Threading;
using System.Threading.Tasks;

namespace ValroLio.Config.Interfaces;

public interface ISharedApiClient
{
    Task UpdateConfigAsync(ConfigUpdatedMessage e, CancellationToken cancellationToken);
}

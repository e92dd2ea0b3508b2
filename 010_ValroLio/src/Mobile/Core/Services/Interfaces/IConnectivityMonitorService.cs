/*
 * Defines connectivity monitoring: the service is configured, monitoring is started, and internet
 * state changes arrive as InternetConnectionStateMessage.
 */
using ValroLio.Mobile.Core.Messages;
using System.Threading;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface IConnectivityMonitorService
    {
        Task ConfigureAsync(CancellationToken cancellationToken);

        Task InternetStatusChangedAsync(InternetConnectionStateMessage e, CancellationToken cancellationToken);

        Task StartMonitorAsync(CancellationToken cancellationToken);
    }
}

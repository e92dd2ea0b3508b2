/*
 * Defines the view-model lifecycle: initialization tracked by IsInitialized, activation and
 * deactivation hooks, handling of connectivity status messages, a busy flag and a return URL.
 */
using ValroLio.Mobile.Core.Messages;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Core.Interfaces
{
    public interface IViewModelBase
    {
        bool IsBusy { get; }

        bool IsInitialized { get; set; }

        string ReturnUrl { get; }

        Task InitializeAsync();

        Task ConnectivityStatusChangedAsync(ConnectivityStatusMessage message, System.Threading.CancellationToken cancellationToken);

        Task OnActivatedAsync(System.Threading.CancellationToken cancellationToken);

        Task OnDeactivatedAsync(System.Threading.CancellationToken cancellationToken);
    }
}

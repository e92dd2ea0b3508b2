/*
 * Defines a service that handles a request to check internet connectivity, carried by an
 * InternetConnectionCheckMessage.
 */
using ValroLio.Mobile.Core.Messages;
using System.Threading;
using System.Threading.Tasks;

namespace ValroLio.Mobile.Core.Services.Interfaces
{
    public interface IConnectivityCheckService
    {
        Task RequestInternetConnectionCheckAsync(InternetConnectionCheckMessage e, CancellationToken cancellationToken);
    }
}

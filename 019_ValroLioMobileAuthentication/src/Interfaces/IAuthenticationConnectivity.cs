/*
 * Contract for reacting to connectivity status messages within authentication, with cancellation
 * support.
 */
using ValroLio.Mobile.Core.Messages;

namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IAuthenticationConnectivity
{
    Task ConnectionChangedAsync(ConnectivityStatusMessage e, CancellationToken cancellationToken);
}

/*
 * Connects connectivity-change messages from the broker to the authentication manager, but only
 * when the manager also implements IAuthenticationConnectivity. Activate replaces any earlier
 * subscription, and Dispose removes it, so the pair can be called repeatedly.
 */
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Authentication.Subscriptions;

/// <summary>
/// Passes each ConnectivityStatusMessage (IMessageBroker) to the authentication manager while active.
/// </summary>
class AuthenticationConnectivitySubscription : ISubscription
{
    private readonly IAuthenticationManager _manager;
    private readonly IMessageBroker _broker;
    /// <summary>
    /// Holds the exact delegate that was subscribed, because unsubscribing needs that same
    /// instance; null means nothing is subscribed.
    /// </summary>
    private Func<ConnectivityStatusMessage, Task>? _handler;

    public AuthenticationConnectivitySubscription(IAuthenticationManager manager, IMessageBroker broker)
    {
        _manager = manager;
        _broker = broker;
    }

    public void Activate(CancellationToken cancellationToken)
    {
        // Drops the previous handler first, so activating twice leaves one subscription, not two.
        Dispose();
        // A manager without the connectivity interface gets no subscription, and _handler stays
        // null.
        if (_manager is not IAuthenticationConnectivity connectivity)
        {
            return;
        }

        // The activation's token is captured in the handler, so every later message is handled
        // under that token.
        _handler = e => connectivity.ConnectionChangedAsync(e, cancellationToken);
        _broker.SubscribeAsync(_handler);
    }

    public void Dispose()
    {
        if (_handler != null)
        {
            _broker.UnsubscribeAsync(_handler);
            _handler = null;
        }
    }
}

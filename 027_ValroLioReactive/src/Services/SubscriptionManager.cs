using ValroLio.Reactive.Interfaces;

namespace ValroLio.Reactive.Services;

/// <summary>
/// Holds every registered ISubscription and activates them all with one token.
/// </summary>
public sealed class SubscriptionManager : ISubscriptionManager
{
    private readonly IEnumerable<ISubscription> _subscriptions;

    public SubscriptionManager(IEnumerable<ISubscription> subscriptions)
    {
        _subscriptions = subscriptions;
    }

    public void ActivateSubscriptions(CancellationToken cancellationToken)
    {
        foreach (var subscription in _subscriptions)
        {
            subscription.Activate(cancellationToken);
        }
    }
}

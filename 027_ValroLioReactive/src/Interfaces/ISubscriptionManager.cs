/*
 * Activates managed subscriptions together under a single cancellation token.
 */
namespace ValroLio.Reactive.Interfaces;

public interface ISubscriptionManager
{
    void ActivateSubscriptions(CancellationToken cancellationToken);
}

/*
 * A disposable subscription that starts when it is activated with a cancellation token.
 */
namespace ValroLio.Reactive.Interfaces;

public interface ISubscription : IDisposable
{
    void Activate(CancellationToken cancellationToken);
}

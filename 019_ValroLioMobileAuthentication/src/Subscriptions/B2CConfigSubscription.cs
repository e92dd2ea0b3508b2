/*
 * Forwards configuration updates from the mediator's event stream to the B2C service, so it can
 * rebuild its client. Activate swaps in a fresh subscription, and Dispose ends it.
 */
using ValroLio.Config.Messages;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Authentication.Subscriptions;

/// <summary>
/// Hands each ConfigUpdatedMessage to the B2C sign-in service while active, so it builds its client.
/// </summary>
class B2CConfigSubscription : ISubscription
{
    private readonly IB2CAuthenticationService _service;
    private readonly IMediator _mediator;
    private IDisposable? _subscription;

    public B2CConfigSubscription(IB2CAuthenticationService service, IMediator mediator)
    {
        _service = service;
        _mediator = mediator;
    }

    public void Activate(CancellationToken cancellationToken)
    {
        // Ends any earlier stream subscription, so re-activation never delivers one update twice.
        _subscription?.Dispose();
        _subscription = _mediator
            .GetEventStream<ConfigUpdatedMessage>()
            .Subscribe(async e => await _service.ConfigUpdatedAsync(e, cancellationToken));
    }

    public void Dispose()
    {
        _subscription?.Dispose();
        _subscription = null;
    }
}

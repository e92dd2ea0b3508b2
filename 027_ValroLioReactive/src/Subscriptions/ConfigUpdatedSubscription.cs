using System;
using System.Threading;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Reactive.Subscriptions
{
    /// <summary>
    /// Hands each ConfigUpdatedMessage to an API client while active, so it rebuilds its repositories.
    /// The client is the registered singleton, seen through the config contract its class implements.
    /// </summary>
    public abstract class ConfigUpdatedSubscription : ISubscription, IDisposable
    {
        private readonly ISharedApiClient _client;
        private readonly IMediator _mediator;
        IDisposable? _subscription;

        protected ConfigUpdatedSubscription(object client, IMediator mediator)
        {
            _client = (ISharedApiClient)client;
            _mediator = mediator;
        }

        public void Activate(CancellationToken cancellationToken)
        {
            _subscription?.Dispose();
            _subscription = _mediator
                .GetEventStream<ConfigUpdatedMessage>()
                .Subscribe(async eventMessage => await _client.UpdateConfigAsync(eventMessage, cancellationToken));
        }

        public void Dispose()
        {
            _subscription?.Dispose();
            _subscription = null;
        }
    }
}

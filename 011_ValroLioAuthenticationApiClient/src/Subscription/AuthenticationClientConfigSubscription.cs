using System;
using System.Threading;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Authentication.Api.Client.Subscription
{
    /// <summary>
    /// Hands each ConfigUpdatedMessage to the client while active, so it rebuilds its repositories.
    /// </summary>
    class AuthenticationClientConfigSubscription : ISubscription, IDisposable
    {
        // The registered singleton client, seen through the config contract its class implements.
        private readonly ISharedApiClient _client;
        private readonly IMediator _mediator;

        public AuthenticationClientConfigSubscription(IAuthenticationApiClient client, IMediator mediator)
        {
            _client = (ISharedApiClient)client;
            _mediator = mediator;
        }

        IDisposable? _subscription;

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

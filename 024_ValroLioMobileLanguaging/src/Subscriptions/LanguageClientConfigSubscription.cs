using System;
using System.Threading;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Languaging.Client;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Languaging.Subscriptions
{
    /// <summary>
    /// Hands each ConfigUpdatedMessage to the language client while active, so it creates its repository.
    /// </summary>
    class LanguageClientConfigSubscription : ISubscription, IDisposable
    {
        private readonly ISharedApiClient _client;
        private readonly IMediator _mediator;

        public LanguageClientConfigSubscription(ILanguageClient client, IMediator mediator)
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

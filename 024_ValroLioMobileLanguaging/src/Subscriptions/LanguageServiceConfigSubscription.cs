/*
 * Subscribes the language service to ConfigUpdatedMessage events on the mediator once activated,
 * and hands each message to it with the activation token. Activating again drops the earlier
 * subscription first, and Dispose ends whatever is live.
 */
using System;
using System.Threading;
using ValroLio.Config.Messages;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Languaging.Subscriptions
{
    /// <summary>
    /// Hands each ConfigUpdatedMessage to the language service while active, so it loads the language set.
    /// </summary>
    class LanguageServiceConfigSubscription : ISubscription, IDisposable
    {
        private readonly ILanguageService _service;
        private readonly IMediator _mediator;

        public LanguageServiceConfigSubscription(ILanguageService service, IMediator mediator)
        {
            _service = service;
            _mediator = mediator;
        }

        IDisposable? _subscription;

        public void Activate(CancellationToken cancellationToken)
        {
            _subscription?.Dispose();
            _subscription = _mediator
                .GetEventStream<ConfigUpdatedMessage>()
                .Subscribe(async eventMessage => await _service.ConfigureLanguageAsync(eventMessage, cancellationToken));
        }

        /// <summary>
        /// Clearing the field makes repeated Dispose calls harmless and lets a later Activate start
        /// without disposing anything twice.
        /// </summary>
        public void Dispose()
        {
            _subscription?.Dispose();
            _subscription = null;
        }
    }
}

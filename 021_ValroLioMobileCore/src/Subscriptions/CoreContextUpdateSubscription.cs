/*
 * Routes every CoreContextUpdateMessage from the mediator's event stream into the core context's
 * update method, along with the token given at activation. Calling Activate again first disposes
 * the existing subscription, so messages are not delivered twice. Dispose releases the
 * subscription and sets a flag so repeat calls are ignored.
 */
using System;
using System.Threading;
using ValroLio.Reactive.Interfaces;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;

namespace ValroLio.Mobile.Core.Subscriptions
{
    class CoreContextUpdateSubscription : ISubscription, IDisposable
    {
        private readonly ICoreContext _service;
        private readonly IMediator _mediator;

        public CoreContextUpdateSubscription(ICoreContext service, IMediator mediator)
        {
            _service = service;
            _mediator = mediator;
        }

        IDisposable? _subscription;

        public void Activate(CancellationToken cancellationToken)
        {
            // Releasing the earlier subscription keeps exactly one handler per instance across
            // repeated activations.
            _subscription?.Dispose();
            _subscription = _mediator
                .GetEventStream<CoreContextUpdateMessage>()
                .Subscribe(async eventMessage =>
                {
                    // The message itself is passed through unchanged as the update input.
                    await _service.UpdateCoreContext(eventMessage, cancellationToken);
                });
        }

        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _subscription?.Dispose();
                }

                _disposedValue = true;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}

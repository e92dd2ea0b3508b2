/*
 * Passes each InternetConnectionStateMessage from the mediator's event stream to the connectivity
 * monitor service's status-change handler. The handler receives the token supplied to Activate.
 * Repeated Activate calls dispose the prior subscription first, so only one handler stays
 * attached. Dispose detaches it, and the _disposedValue flag makes any further Dispose calls
 * no-ops.
 */
using System;
using System.Threading;
using ValroLio.Reactive.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.Messages;

namespace ValroLio.Mobile.Core.Subscriptions
{
    class ConnectivityMonitorStateSubscription : ISubscription, IDisposable
    {
        private readonly IConnectivityMonitorService _service;
        private readonly IMediator _mediator;

        public ConnectivityMonitorStateSubscription(IConnectivityMonitorService service, IMediator mediator)
        {
            _service = service;
            _mediator = mediator;
        }

        IDisposable? _subscription;

        public void Activate(CancellationToken cancellationToken)
        {
            // Without this disposal, each extra Activate would attach another handler and the
            // service would be called once per handler for the same message.
            _subscription?.Dispose();
            _subscription = _mediator
                .GetEventStream<InternetConnectionStateMessage>()
                .Subscribe(async e =>
                {
                    // Captures the cancellation token from this Activate call for the lifetime of
                    // this subscription.
                    await _service.InternetStatusChangedAsync(e, cancellationToken);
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

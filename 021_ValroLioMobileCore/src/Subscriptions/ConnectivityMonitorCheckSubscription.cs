/*
 * Forwards every InternetConnectionCheckMessage published on the mediator's event stream to the
 * connectivity check service. Each call passes the message and the cancellation token captured
 * when Activate ran. Activate can be called more than once and keeps a single live subscription.
 * Dispose releases that subscription once; later Dispose calls do nothing.
 */
using System;
using System.Threading;
using ValroLio.Reactive.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Core.Messages;

namespace ValroLio.Mobile.Core.Subscriptions
{
    class ConnectivityMonitorCheckSubscription : ISubscription, IDisposable
    {
        private readonly IConnectivityCheckService _service;
        private readonly IMediator _mediator;

        public ConnectivityMonitorCheckSubscription(IConnectivityCheckService service, IMediator mediator)
        {
            _service = service;
            _mediator = mediator;
        }

        IDisposable? _subscription;

        public void Activate(CancellationToken cancellationToken)
        {
            // Dropping the previous subscription before creating a new one stops a repeated
            // Activate from handling every message twice.
            _subscription?.Dispose();
            _subscription = _mediator
                .GetEventStream<InternetConnectionCheckMessage>()
                .Subscribe(async e =>
                {
                    // The token is the one given to the latest Activate. Re-activating with a new
                    // token replaces the old handler.
                    await _service.RequestInternetConnectionCheckAsync(e, cancellationToken);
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

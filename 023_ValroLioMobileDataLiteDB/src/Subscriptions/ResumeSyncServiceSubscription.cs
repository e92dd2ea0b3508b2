/*
 * Forwards every CoreContextUpdateMessage from the mediator to the sync data service once
 * activated, passing the token given to Activate into each resume call. Activate and Dispose share
 * the one subscription field, so a later Activate replaces the earlier stream, and Dispose ends
 * it.
 */
using System;
using System.Threading;
using ValroLio.Reactive.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.LiteDB.Subscriptions
{
    /// <summary>
    /// Passes each CoreContextUpdateMessage to the sync service, which resumes syncing once connected.
    /// </summary>
    class ResumeSyncServiceSubscription : ISubscription, IDisposable
    {
        private readonly ISyncDataService _service;
        private readonly IMediator _mediator;

        public ResumeSyncServiceSubscription(ISyncDataService service, IMediator mediator)
        {
            _service = service;
            _mediator = mediator;
        }

        IDisposable? _subscription;

        public void Activate(CancellationToken cancellationToken)
        {
            // Disposing the previous subscription first means a second Activate still leaves only
            // one live handler, not two.
            _subscription?.Dispose();
            _subscription = _mediator
                .GetEventStream<CoreContextUpdateMessage>()
                .Subscribe(async e =>
                {
                    await _service.ResumeServiceAsync(e, cancellationToken);
                });
        }

        #region IDisposable Support
        private bool _disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the first call with disposing true ends the subscription; any later call finds the
        /// flag set and does nothing, and a call with disposing false only sets the flag.
        /// </summary>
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

/*
 * Stamps the context's data centre on each outgoing request as a TargetDataCentre header, which
 * the logging handler later reads to decide whether to log.
 */
using ValroLio.Clients.Constants;
using ValroLio.Mobile.Core.Interfaces;
using System;
using System.Net.Http;
using System.Threading.Tasks;
namespace ValroLio.Clients.Handlers
{
    internal class TargetDataCentreHandler : DelegatingHandler
    {
        public TargetDataCentreHandler(ICoreContext context)
        {
            _context = context;
        }
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            if (!string.IsNullOrWhiteSpace(_context.DataCentre))
            {
                // Headers.Add appends, so a request already carrying this header ends up with two
                // values.
                request.Headers.Add(ClientConstants.DataCentreKey, _context.DataCentre);
            }
            return await base.SendAsync(request, cancellationToken);
        }
        private ICoreContext _context;
    }
}

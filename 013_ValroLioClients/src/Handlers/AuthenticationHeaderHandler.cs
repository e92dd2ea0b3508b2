/*
 * Delegating handler that puts a Bearer Authorization header carrying the context's user token on
 * each outgoing request, then passes it down the pipeline.
 */
using ValroLio.Clients.Constants;
using ValroLio.Mobile.Core.Interfaces;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
namespace ValroLio.Clients.Handlers
{
    public class AuthenticationHeaderHandler : DelegatingHandler
    {
        public AuthenticationHeaderHandler(ICoreContext context)
        {
            _context = context;
        }
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            // A null, empty or whitespace token leaves the request without this header; otherwise
            // any existing Authorization value is replaced.
            if (!string.IsNullOrWhiteSpace(_context.UserToken))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue(ClientConstants.HttpAuthenticationType, _context.UserToken);
            }
            return await base.SendAsync(request, cancellationToken);
        }
        private ICoreContext _context;
    }
}

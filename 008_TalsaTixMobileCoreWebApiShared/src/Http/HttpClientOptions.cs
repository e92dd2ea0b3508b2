/*
 * Holds the settings used to build an HTTP client: the server URL, an optional message handler, a
 * session token, the current server environment and a GZip decoding flag. All of them can be
 * changed after construction.
 */
using System.Net.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public class HttpClientOptions
    {
        public bool GZipDecoding { get; set; }
        public string ServerInstanceUrl { get; set; }
        public HttpMessageHandler MessageHandler { get; set; }
        public string SessionToken { get; set; }
        public ModelServerEnvironment CurrentServerInstance { get; set; }

        /// <summary>
        /// Only the server URL is required. The handler, environment and token default to null, and
        /// GZip decoding defaults to true.
        /// </summary>
        public HttpClientOptions(
            string serverInstanceUrl,
            HttpMessageHandler messageHandler = null,          
            ModelServerEnvironment currentServerInstance = null,
            string sessionToken = null,
            bool gZipDecoding = true)
        {            
            ServerInstanceUrl = serverInstanceUrl;
            MessageHandler = messageHandler;
            SessionToken = sessionToken;
            GZipDecoding = gZipDecoding;
            CurrentServerInstance = currentServerInstance;
        }
    }
}

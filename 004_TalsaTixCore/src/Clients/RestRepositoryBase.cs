/*
 * Builds and sends HTTP requests to one REST route for derived repository classes. A constructor
 * fixes the base and route URLs, the serializer's media type, the sender name, the HttpClient and
 * an HttpRetries helper. The New*Request methods build single request messages with Accept, gzip
 * and X-Forwarded-* headers, plus X-User headers when a user id is given. The *Factory methods
 * wrap those builders in delegates, and the *Async methods pass a delegate to HttpRetries. Each
 * attempt can therefore get a fresh message, because an HttpClient cannot send the same
 * HttpRequestMessage twice.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization;


namespace TalsaTix.Core.Clients
{
    public abstract class RestRepositoryBase
    {
        /// <summary>
        /// Header names for the caller's user id: one carries an ASCII-only form and the other a
        /// Base64 form of its UTF-8 bytes.
        /// </summary>
        private const string X_User = "X-User";
        private const string X_User_Encoded = "X-User-Encoded";
        
        protected readonly string ApiUrl;
        protected readonly string GetDeleteApiUrl;
        protected readonly string PostPutApiUrl;
        protected readonly ISerializer Serializer;
        protected readonly HttpClient HttpClient;
        protected readonly MediaTypeHeaderValue MediaTypeHeaderValue;
        protected readonly MediaTypeWithQualityHeaderValue MediaTypeWithQualityHeaderValue;
        protected readonly HttpRetries HttpRetries;
        
        protected string CallingAssemblyName;
        /// <summary>
        /// Read once per process and sent on every request as X-Forwarded-Machine.
        /// </summary>
        protected static readonly string MachineName = Environment.MachineName;

        protected string RoutePrefix { get; set; }
        /// <summary>
        /// Static and writable, so replacing it changes how every instance built afterwards by the
        /// first two constructors gets its HttpRetries; the third constructor takes HttpRetries
        /// directly and never calls it.
        /// </summary>
        public static Func<HttpClient, ISerializer, Func<RetryStrategy>, HttpRetries> HttpRetriesFactory = (httpClient, serializer, retryStrategyFactory) => new HttpRetries(httpClient, serializer, retryStrategyFactory);


        /// <summary>
        /// Creates its own HttpClient for the trimmed ApiUrl, so https-specific handler settings
        /// apply. Null or empty routePrefix or apiUrl and a null serializer throw
        /// ArgumentNullException.
        /// </summary>
        protected RestRepositoryBase(string routePrefix, string apiUrl, ISerializer serializer, Func<RetryStrategy> retryFactory, TimeSpan timeout)
        {
            if (string.IsNullOrEmpty(routePrefix))
                throw new ArgumentNullException(nameof(routePrefix));
            if (string.IsNullOrEmpty(apiUrl))
                throw new ArgumentNullException(nameof(apiUrl));
            
            RoutePrefix = routePrefix;
            ApiUrl = apiUrl.TrimEnd('/');
            GetDeleteApiUrl = ApiUrl + "/" + routePrefix + "/";
            PostPutApiUrl = ApiUrl + "/" + routePrefix;
            // Serializer must be assigned before the media type headers below, because both are
            // built from Serializer.MimeType.
            Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));    
            
            SetCallingAssemblyName();
            
            HttpClient = CreateHttpClient(timeout, ApiUrl);
            MediaTypeHeaderValue = new MediaTypeHeaderValue(Serializer.MimeType);
            MediaTypeWithQualityHeaderValue = new MediaTypeWithQualityHeaderValue(Serializer.MimeType);
            HttpRetries = HttpRetriesFactory(HttpClient, Serializer, retryFactory);
        }

        /// <summary>
        /// Same as the constructor above, except a non-null httpClient is used as given; only when
        /// it is null is one created with the timeout, so the timeout is ignored for a supplied
        /// client.
        /// </summary>
        protected RestRepositoryBase(string routePrefix, string apiUrl, ISerializer serializer, Func<RetryStrategy> retryFactory, TimeSpan timeout, HttpClient httpClient)
        {
            if (string.IsNullOrEmpty(routePrefix))
                throw new ArgumentNullException(nameof(routePrefix));
            if (string.IsNullOrEmpty(apiUrl))
                throw new ArgumentNullException(nameof(apiUrl));
                
            RoutePrefix = routePrefix;
            ApiUrl = apiUrl.TrimEnd('/');
            GetDeleteApiUrl = ApiUrl + "/" + routePrefix + "/";
            PostPutApiUrl = ApiUrl + "/" + routePrefix;
            Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));    
            
            SetCallingAssemblyName();
            
            HttpClient = httpClient ?? CreateHttpClient(timeout, ApiUrl);
            HttpRetries = HttpRetriesFactory(HttpClient, Serializer, retryFactory);
            
            MediaTypeHeaderValue = new MediaTypeHeaderValue(Serializer.MimeType);
            MediaTypeWithQualityHeaderValue = new MediaTypeWithQualityHeaderValue(Serializer.MimeType);
        }
        
        /// <summary>
        /// Takes the service name, client and retry helper directly: no assembly lookup, no client
        /// creation and no HttpRetriesFactory call. Null or empty strings and null objects all
        /// throw ArgumentNullException.
        /// </summary>
        protected RestRepositoryBase(string applicationName, string routePrefix, string apiUrl, ISerializer serializer, HttpClient httpClient, HttpRetries httpRetries)
        {
            if (string.IsNullOrEmpty(applicationName))
                throw new ArgumentNullException(nameof(applicationName));
            if (string.IsNullOrEmpty(routePrefix))
                throw new ArgumentNullException(nameof(routePrefix));
            if (string.IsNullOrEmpty(apiUrl))
                throw new ArgumentNullException(nameof(apiUrl));

            CallingAssemblyName = applicationName;
            RoutePrefix = routePrefix;
            ApiUrl = apiUrl.TrimEnd('/');
            GetDeleteApiUrl = ApiUrl + "/" + routePrefix + "/";
            PostPutApiUrl = ApiUrl + "/" + routePrefix;
            Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));    
            HttpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
            HttpRetries = httpRetries ?? throw new ArgumentNullException(nameof(httpRetries));
            MediaTypeHeaderValue = new MediaTypeHeaderValue(Serializer.MimeType);
            MediaTypeWithQualityHeaderValue = new MediaTypeWithQualityHeaderValue(Serializer.MimeType);
        }
        
        public static HttpClient CreateHttpClient(TimeSpan timeout)
        {
            // The client is told not to dispose the handler when it is disposed. A default (zero)
            // timeout becomes 20 seconds, and ExpectContinue = false stops the client from sending
            // an Expect: 100-continue header before request bodies.
            return new HttpClient(CreateHttpClientHandler(), false)
            {
                Timeout = timeout == default ? TimeSpan.FromSeconds(20) : timeout,
                DefaultRequestHeaders = { ExpectContinue = false }
            };
        }

        public static HttpClient CreateHttpClient(TimeSpan timeout, string apiUri) {
            return new HttpClient(CreateHttpClientHandler(apiUri), false)
            {
                Timeout = timeout == default ? TimeSpan.FromSeconds(20) : timeout,
                DefaultRequestHeaders = { ExpectContinue = false }
            };
        }

        /// <summary>
        /// Passes an empty URI, so the https-only settings in the overload below are never applied.
        /// </summary>
        public static HttpClientHandler CreateHttpClientHandler() {
            return CreateHttpClientHandler("");
        }

        public static HttpClientHandler CreateHttpClientHandler(string apiUri) {
            // With redirects off, a 3xx response is returned to the caller as it is instead of
            // being followed.
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = false
            };

            // The https branch is entered only for URIs starting with "https", compared
            // case-insensitively. Any exception while setting these properties is swallowed, and
            // the handler is still returned.
            try {
                if (!string.IsNullOrEmpty(apiUri) && apiUri.StartsWith("https", StringComparison.OrdinalIgnoreCase)) {
                    handler.CheckCertificateRevocationList = false;

                    handler.SslProtocols = SslProtocols.Tls12;
                }
            } catch {
                //ignored
            }

            // Decompression is only enabled when the handler reports support for it; otherwise
            // gzip or deflate bodies are left compressed.
            if (handler.SupportsAutomaticDecompression)
            {
                // enable gzip + deflate responses
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            }

            return handler;
        }
        
        protected HttpRequestMessage NewGetRequest(string url)
        {
            return NewGetRequest(url, GetActivityId());
        }
        
        /// <summary>
        /// A null correlationId falls back to the ambient trace activity id; a value such as 42 is
        /// sent as "42".
        /// </summary>
        protected HttpRequestMessage NewGetRequest(string url, long? correlationId = null)
        {
            return NewGetRequest(url, correlationId == null ? GetActivityId() : correlationId.Value.ToString());
        }
        
        protected HttpRequestMessage NewGetRequest(string url, string userId, string correlationId)
        {
            var request = NewGetRequest(url, correlationId);
            
            SetuserId(userId, request);

            return request;
        }

        /// <summary>
        /// Every other GET builder ends here. The correlationId may be null or empty, in which case
        /// SetCustomHeaders leaves out the correlation header.
        /// </summary>
        protected HttpRequestMessage NewGetRequest(string url, string correlationId)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue);
            request.Headers.AcceptEncoding.TryParseAdd("gzip");
            
            SetCustomHeaders(request, correlationId);
            
            return request;
        }
        
        protected HttpRequestMessage NewPostRequest(string url, object data)
        {
            return NewPostPutRequest(url, data, HttpMethod.Post, GetActivityId());
        }

        protected HttpRequestMessage NewPostRequest(string url, object data, long? correlationId = null)
        {
            return NewPostPutRequest(url, data, HttpMethod.Post, correlationId == null ? GetActivityId() : correlationId.Value.ToString());
        }
        
        protected HttpRequestMessage NewPostRequest(string url, object data, string userId, string correlationId)
        {
            var request = NewPostRequest(url, data, correlationId);
            request.Headers.AcceptEncoding.TryParseAdd("gzip");
            
            SetuserId(userId, request);
            
            return request;
        }
        
        protected HttpRequestMessage NewPostRequest(string url, object data, string correlationId)
        {
            return NewPostPutRequest(url, data, HttpMethod.Post, correlationId);
        }
        
        protected HttpRequestMessage NewPutRequest(string url, object data)
        {
            return NewPostPutRequest(url, data, HttpMethod.Put, GetActivityId());
        }

        protected HttpRequestMessage NewPutRequest(string url, object data, long? correlationId = null)
        {
            return NewPostPutRequest(url, data, HttpMethod.Put, correlationId == null ? GetActivityId() : correlationId.Value.ToString());
        }

        protected HttpRequestMessage NewPutRequest(string url, object data, string userId, string correlationId)
        {
            var request = NewPutRequest(url, data, correlationId);
            
            SetuserId(userId, request);

            return request;
        }

        protected HttpRequestMessage NewPutRequest(string url, object data, string correlationId)
        {
            return NewPostPutRequest(url, data, HttpMethod.Put, correlationId);
        }
        
        /// <summary>
        /// DELETE requests carry no body and, unlike GET, POST and PUT, no Accept header.
        /// </summary>
        protected HttpRequestMessage NewDeleteRequest(string url)
        {
            var request = new HttpRequestMessage(HttpMethod.Delete, url);
            
           SetCustomHeaders(request, GetActivityId());    
            
            return request;
        }
        
        protected HttpRequestMessage NewDeleteRequest(string url, long? correlationId = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Delete, url);
            
            SetCustomHeaders(request, correlationId == null ? GetActivityId() : correlationId.Value.ToString());    
            
            return request;
        }

        protected HttpRequestMessage NewDeleteRequest(string url, string userId, string correlationId)
        {
            var request = NewDeleteRequest(url, correlationId);
            SetuserId(userId, request);

            return request;
        }
        
        protected HttpRequestMessage NewDeleteRequest(string url, string correlationId)
        {
            var request = new HttpRequestMessage(HttpMethod.Delete, url);
            SetCustomHeaders(request, correlationId);    
            
            return request;
        }

        /// <summary>
        /// The activity id is read inside the delegate, so each invocation (each retry attempt)
        /// takes whatever activity id is current at that moment.
        /// </summary>
        protected Func<HttpRequestMessage> GetFactory(string url)
        {
            return () => NewGetRequest(url, GetActivityId());
        }

        protected Func<HttpRequestMessage> GetFactory(string url, string userId)
        {
            return () => NewGetRequest(url, userId, GetActivityId());
        }
        
        /// <summary>
        /// Here the correlation id is captured when the factory is created, so every request the
        /// delegate builds carries the same id.
        /// </summary>
        protected Func<HttpRequestMessage> GetFactory(string url, string userId, string correlationId)
        {
            return () => NewGetRequest(url, userId, correlationId);
        }
        
        /// <summary>
        /// The data object is captured and serialized again on each invocation, so changes to it
        /// between attempts show up in later requests.
        /// </summary>
        protected Func<HttpRequestMessage> PostFactory(string url, object data)
        {
            return () => NewPostRequest(url, data, GetActivityId());
        }

        protected Func<HttpRequestMessage> PostFactory(string url, object data, string userId)
        {
            return () => NewPostRequest(url, data, userId, GetActivityId());
        }

        protected Func<HttpRequestMessage> PostFactory(string url, object data, string userId, string correlationId)
        {
            return () => NewPostRequest(url, data, userId, correlationId);
        }
        
        protected Func<HttpRequestMessage> PutFactory(string url, object data)
        {
            return () => NewPutRequest(url, data, GetActivityId());
        }

        protected Func<HttpRequestMessage> PutFactory(string url, object data, string userId)
        {
            return () => NewPutRequest(url, data, userId, GetActivityId());
        }
        
        protected Func<HttpRequestMessage> PutFactory(string url, object data, string userId, string correlationId)
        {
            return () => NewPutRequest(url, data, userId, correlationId);
        }
        
        protected Func<HttpRequestMessage> DeleteFactory(string url)
        {
            return () => NewDeleteRequest(url, GetActivityId());
        }

        protected Func<HttpRequestMessage> DeleteFactory(string url, string userId)
        {
            return () => NewDeleteRequest(url, userId, GetActivityId());
        }
        
        protected Func<HttpRequestMessage> DeleteFactory(string url, string userId, string correlationId)
        {
            return () => NewDeleteRequest(url, userId, correlationId);
        }

        /// <summary>
        /// The compiler fills in the caller attributes at the call site. This overload forwards
        /// them explicitly so that the inner overload records the original caller instead of this
        /// method.
        /// </summary>
        protected async Task<T> GetAsync<T>(
            string url,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0) where T : class
        {
            return await GetAsync<T>(url, CancellationToken.None, callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        protected async Task<T> GetAsync<T>(
            string url,
            CancellationToken cancellationToken,
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0) where T : class
        {
            // The activity id is read once here and passed as a fixed correlation id, so all
            // retries of this call share it. The empty userId makes SetuserId add no X-User
            // headers.
            return await HttpRetries.GetAsync<T>(GetFactory(url, "", GetActivityId()), cancellationToken,
                callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
        }

        protected async Task PostAsync(
            string url,
            object data,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            await PostAsync(url, data, CancellationToken.None, userId, callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        protected async Task PostAsync(
            string url,
            object data,
            CancellationToken cancellationToken,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            await HttpRetries.ExecuteAsync(PostFactory(url, data, userId, GetActivityId()), cancellationToken,
                    callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        protected async Task PutAsync(
            string url,
            object data,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            await PutAsync(url, data, CancellationToken.None, userId, callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        protected async Task PutAsync(
            string url,
            object data,
            CancellationToken cancellationToken,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            await HttpRetries.ExecuteAsync(PutFactory(url, data, userId, GetActivityId()), cancellationToken,
                    callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        protected async Task<T> PostAndGetAsync<T>(
            string url,
            object data, 
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0) where T : class
        {
            return await PostAndGetAsync<T>(url, data, CancellationToken.None, userId, callerMemberName,
                callerFilePath, callerLineNumber).ConfigureAwait(false);
        }

        protected async Task<T> PostAndGetAsync<T>(
            string url,
            object data, 
            CancellationToken cancellationToken,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0) where T : class
        {
            // Uses the same HttpRetries.GetAsync as GET requests, so the POST's response is
            // returned as a T through the same path as a GET result.
            return await HttpRetries.GetAsync<T>(PostFactory(url, data, userId, GetActivityId()), cancellationToken,
                callerMemberName, callerFilePath, callerLineNumber).ConfigureAwait(false);
        }

        protected async Task DeleteAsync(
            string url,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            await DeleteAsync(url, CancellationToken.None, userId, callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        protected async Task DeleteAsync(
            string url,
            CancellationToken cancellationToken,
            string userId = "",
            [CallerMemberName] string callerMemberName = "",
            [CallerFilePath] string callerFilePath = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            await HttpRetries.ExecuteAsync(DeleteFactory(url, userId, GetActivityId()), cancellationToken,
                    callerMemberName, callerFilePath, callerLineNumber)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// A null correlationId becomes an empty string, which the string overload treats as no
        /// correlation header.
        /// </summary>
        protected void SetCustomHeaders(HttpRequestMessage requestMessage, long? correlationId = null)
        {
            SetCustomHeaders(requestMessage, correlationId == null ? string.Empty : correlationId.Value.ToString());
        }
        
        /// <summary>
        /// TryAddWithoutValidation adds the values without header-format checks. The service name
        /// header is added even when CallingAssemblyName is null.
        /// </summary>
        protected void SetCustomHeaders(HttpRequestMessage requestMessage, string correlationId) 
        {
            requestMessage.Headers.TryAddWithoutValidation("X-Forwarded-Machine", MachineName);
            requestMessage.Headers.TryAddWithoutValidation("X-Forwarded-Service", CallingAssemblyName);
            if(!string.IsNullOrEmpty(correlationId))
                requestMessage.Headers.TryAddWithoutValidation("X-Forwarded-CorrelationId", correlationId);
        }

        /// <summary>
        /// Changes the X-Forwarded-Service value for every request built afterwards, including
        /// later attempts from factories created earlier, since they read the field when invoked.
        /// </summary>
        protected internal void SetServiceName(string serviceName) {
            CallingAssemblyName = serviceName;
        }
        
        /// <summary>
        /// The body is serialized once per request, so each retry attempt serializes the data
        /// again. The content type and Accept both come from the serializer's MIME type.
        /// </summary>
        private HttpRequestMessage NewPostPutRequest(string url, object data, HttpMethod method, string correlationId)
        {
            var serializedData = Serializer.SerializeToByteArray(data);
            var request = new HttpRequestMessage(method, url)
            {
                Content = new ByteArrayContent(serializedData)
            };
            request.Content.Headers.ContentType = MediaTypeHeaderValue;
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue);
            request.Headers.AcceptEncoding.TryParseAdd("gzip");
            
            SetCustomHeaders(request, correlationId);

            return request;
        }

        /// <summary>
        /// Fallback order is entry assembly, calling assembly, executing assembly, the full type
        /// name, then a fixed name. The entry assembly is ignored when it is TalsaTix.Core itself.
        /// </summary>
        private void SetCallingAssemblyName() {
            // try getting assembly name from the entry assembly
            CallingAssemblyName = Assembly.GetEntryAssembly()?.GetName()?.Name;
            // When the entry assembly is this library itself, its name is blanked so the lookup
            // falls through to the next source.
            if (!string.IsNullOrEmpty(CallingAssemblyName) && CallingAssemblyName.Equals("TalsaTix.Core", StringComparison.InvariantCultureIgnoreCase))
                CallingAssemblyName = string.Empty;
            
            if (string.IsNullOrEmpty(CallingAssemblyName))
                CallingAssemblyName = Assembly.GetCallingAssembly()?.GetName()?.Name;

            // ok, that didn't work, try getting it from the executing assembly
            if (string.IsNullOrEmpty(CallingAssemblyName))
                CallingAssemblyName = Assembly.GetExecutingAssembly()?.GetName()?.Name;
            
            // k, try to get it from the type
            if (string.IsNullOrEmpty(CallingAssemblyName))
                CallingAssemblyName = GetType().FullName;

            // last go at it
            if (string.IsNullOrEmpty(CallingAssemblyName))
                CallingAssemblyName = "TalsaTix.Core.Clients";
        }

        /// <summary>
        /// Headers.Add validates the value. Encoding.ASCII replaces each non-ASCII character with
        /// '?', so "Zoë" is sent as "Zo?" in X-User, while X-User-Encoded carries the full UTF-8
        /// bytes in Base64. A null or empty userId adds neither header.
        /// </summary>
        private static void SetuserId(string userId, HttpRequestMessage request)
        {
            if(!string.IsNullOrEmpty(userId)) {
                request.Headers.Add(X_User, Encoding.UTF8.GetString(Encoding.ASCII.GetBytes(userId)));
                request.Headers.Add(X_User_Encoded, Convert.ToBase64String(Encoding.UTF8.GetBytes(userId)));
            }
        }
        
        /// <summary>
        /// Returns null, not an empty string, when no activity id is set; callers pass this on and
        /// the correlation header is then left out.
        /// </summary>
        protected static string GetActivityId()
        {
            var guid = Trace.CorrelationManager.ActivityId;
            return guid == Guid.Empty ? null : guid.ToString();
        }
    }
}

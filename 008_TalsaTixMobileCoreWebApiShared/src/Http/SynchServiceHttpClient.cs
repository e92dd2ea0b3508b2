/*
 * Sends JSON requests to a server whose base address is InstanceUrl and hands every reply or
 * failure back as an ITalsaTixHttpMobileResponse rather than throwing. A SubmitWebRequestAsync
 * call builds the route path with ToUri. SendHttpRequestMessage joins that path to InstanceUrl,
 * serialises any request body to JSON, and sends it through one HttpClient held in a static field.
 * Because that field is static, every instance shares the same client, default headers and
 * 60-second timeout. CreateHttpMobileResponseAsync then reads the body, decompressing it when
 * GZipDecode is set. It either unwraps a "results" member into TOut or reads the whole body as a
 * ready-made response. The two static setters swap the shared client for all instances, including
 * ones already created.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    public class SynchServiceHttpClient : ISynchServiceHttpClient, IDisposable
    {
        /// <summary>
        /// Parsed once and used both in the shared client's default headers and on each request
        /// message.
        /// </summary>
        public static readonly MediaTypeWithQualityHeaderValue JsonContentType = MediaTypeWithQualityHeaderValue.Parse("application/json");
        public static readonly StringWithQualityHeaderValue AcceptEncoding = StringWithQualityHeaderValue.Parse("gzip");

        /// <summary>
        /// Applied to every client this class builds or is handed. When it elapses, HttpClient
        /// throws, and the catch in SubmitWebRequestAsync turns that into a 503 result.
        /// </summary>
        private const double TimeoutInSeconds = 60.0;

        private bool _isDisposed;

        /// <summary>
        /// Static, so one client serves all instances. It is created on first use by
        /// HttpClientInstance, or installed by SetHttpClientInstance or
        /// SetHttpClientInstanceMessageHandler.
        /// </summary>
        private static HttpClient _httpClient;

        /// <summary>
        /// Copies the base address and the gzip flag from options, which must not be null. Both
        /// properties stay settable after construction.
        /// </summary>
        public SynchServiceHttpClient(HttpClientOptions options)
        {
            InstanceUrl = options.ServerInstanceUrl;
            GZipDecode = options.GZipDecoding;
        }

        ~SynchServiceHttpClient()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An explicit Dispose only clears InstanceUrl; the shared static HttpClient is left alone,
        /// so other instances keep working. After Dispose, a request on this instance finds no URL
        /// and comes back as a 503 result. Repeat calls return at once.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                InstanceUrl = null;
            }

            _isDisposed = true;
        }

        public bool GZipDecode { get; set; }
        public string InstanceUrl { get; set; }

        /// <summary>
        /// On first access this builds the static client with the JSON Accept header, the gzip
        /// Accept-Encoding header and the 60-second timeout. Later reads return that client, or one
        /// installed by the static setters.
        /// </summary>
        public HttpClient HttpClientInstance 
        {
            get
            {
                if (_httpClient == null)
                {
                    _httpClient = new HttpClient();
                    _httpClient.DefaultRequestHeaders.Accept.Add(JsonContentType);
                    _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(AcceptEncoding);
                    _httpClient.Timeout = TimeSpan.FromSeconds(TimeoutInSeconds);
                }

                return _httpClient;
            }            
        }


        /// <summary>
        /// Any exception lands in the catch and comes back as a 503 (ServiceUnavailable) status
        /// object with TalsaTixStatusCode 1. That includes a missing instance URL, a timeout, or a
        /// body that is not a JSON object when isSyncResultFormat is true.
        /// </summary>
        public async Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(WebRouteDefinition webRoute, IDictionary<string, string> parameters, bool isSyncResultFormat = true) where TOut : class
        {
            try
            {
                // No body is passed here, so the request goes out without content.
                var httpResponse = await SendHttpRequestMessage(webRoute.HttpMethod, webRoute, null, parameters);
                // A non-success HTTP status does not throw at this point. The status code and body
                // go into the result through the same parsing as a success.
                var responseData = await this.CreateHttpMobileResponseAsync<TOut>(httpResponse, null, isSyncResultFormat);
                return responseData;
            }
            catch (Exception ex)
            {
                return (await this.CreateHttpMobileResponseAsync<TOut>(null, ex, isSyncResultFormat));
            }
        }

        /// <summary>
        /// Same flow as the parameter-only overload, except that reqData becomes the JSON request
        /// body. A null reqData sends no body.
        /// </summary>
        public async Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TIn, TOut>(WebRouteDefinition webRoute, TIn reqData, IDictionary<string, string> parameters = null, bool isSyncResultFormat = true) where TIn : class where TOut : class
        {
            try 
            {
                var httpResponse = await SendHttpRequestMessage(webRoute.HttpMethod, webRoute, reqData, parameters);
                var responseData = await this.CreateHttpMobileResponseAsync<TOut>(httpResponse, null, isSyncResultFormat);
                return responseData;
            }
            catch (Exception ex)
            {
                return (await this.CreateHttpMobileResponseAsync<TOut>(null, ex, isSyncResultFormat));
            }
        }

        /// <summary>
        /// Throws when InstanceUrl is null or empty; both callers catch that and return it as a 503
        /// result.
        /// </summary>
        private async Task<HttpResponseMessage> SendHttpRequestMessage(CoreEnums.HttpMethodName httpMethod,
                                                                    WebRouteDefinition webRoute,
                                                                    object reqData = null,
                                                                    IDictionary<string, string> parameters = null)
        {
            if (string.IsNullOrEmpty(this.InstanceUrl))
            {
                throw new Exception("The URL for the Web Server is NOT set");
            }

            var uri = this.InstanceUrl;
            // ToUri fills route placeholders from parameters and appends the leftovers as a query
            // string. For a null route it returns an empty string, and the bare InstanceUrl is
            // then requested.
            var requestUri = webRoute.ToUri(parameters);
            if (!string.IsNullOrEmpty(requestUri))
            {
                uri = this.InstanceUrl.TrimEnd('/') + "/" + requestUri.TrimStart('/');
            }

            // The enum member's name is upper-cased to form the verb, so a member named Post is
            // sent as POST.
            var requestMessage = new HttpRequestMessage(new HttpMethod(httpMethod.ToString().ToUpper()), uri);
            requestMessage.Headers.Accept.Add(JsonContentType);
            requestMessage.Headers.AcceptEncoding.Add(AcceptEncoding);

            if (reqData != null)
            {
                // Serialised without indentation, using the shared TalsaTix serializer settings,
                // as UTF-8 application/json.
                requestMessage.Content = new StringContent(JsonConvert.SerializeObject(reqData, Formatting.None, TalsaTixJsonSettings.GetSerializerSettings()), Encoding.UTF8, "application/json");                
            }

            // Goes through the shared static client, so its timeout and any handler installed by
            // SetHttpClientInstanceMessageHandler apply.
            return (await HttpClientInstance.SendAsync(requestMessage));
        }

        private async Task<TOut> ReceiveHttpResponseMessage<TOut>(HttpResponseMessage response)
        {
            var requestMessage = response.RequestMessage;
            var contentData = await response.Content.ReadAsDecompressedStringAsync(GZipDecode);
            if (!response.IsSuccessStatusCode)
            {
                var sb = new StringBuilder();
                sb.Append("Failed Mobile API Request :");
                sb.AppendFormat($" |Method-'{requestMessage.Method}'");
                sb.AppendFormat($" |Url-'{requestMessage.RequestUri}'");
                sb.AppendFormat($" |Code-'{response.StatusCode}'");
                sb.AppendFormat(" |Reason-'" + response.ReasonPhrase + "'");
                var exceptionMessage = sb.ToString();

                if (contentData.ToLowerInvariant().Contains("Validation Error".ToLowerInvariant()))
                {
                    throw new TalsaTixMobileValidationException(exceptionMessage, new Exception(contentData));
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new TalsaTixMobileUnauthorizedException(exceptionMessage, new Exception(contentData));
                }
                else if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new TalsaTixMobileForbiddenException(exceptionMessage, new Exception(contentData));
                }
                else if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new MobileNotFoundException(exceptionMessage, new Exception(contentData));
                }
                else
                {
                    throw new TalsaTixMobileUIException((int)response.StatusCode, exceptionMessage, new Exception(contentData), contentData, response.ReasonPhrase);
                }
            }

            if (!string.IsNullOrEmpty(contentData))
            {
                return JsonConvert.DeserializeObject<TOut>(contentData, TalsaTixJsonSettings.GetSerializerSettings());
            }
            else
            {
                return default(TOut);
            }
        }


        /// <summary>
        /// Outcomes: a null response gives 503. A blank body keeps the real status code with
        /// TalsaTixStatusCode 1. Otherwise the body is parsed in one of the two formats below.
        /// </summary>
        private async Task<ITalsaTixHttpMobileResponse<TOut>> CreateHttpMobileResponseAsync<TOut>(HttpResponseMessage response,
                                                                                Exception exception,
                                                                                bool isSyncResultFormat) where TOut : class
        {
            ITalsaTixHttpMobileResponse<TOut> responseObject = new TalsaTixHttpMobileResponse<TOut>();
            responseObject.ExecutionTime = $"10ms";

            // From the shown callers, response is null only when the catch ran, either because no
            // reply arrived or because parsing a reply threw.
            if (response == null)
            {
                responseObject.HttpStatusCode = HttpStatusCode.ServiceUnavailable.ToHttpStatusCodeInt();
                responseObject.TalsaTixStatusCode = 1;
                responseObject.TalsaTixStatusMessage = $"Could not connect to the WebAPI";
                // ToExceptionMessage reports the deepest message up to two levels down, so a
                // timeout wrapped in an inner exception shows the inner text.
                responseObject.ExceptionMessage = ToExceptionMessage(exception);

                return responseObject;
            }

            // The body is read again here, decompressed when GZipDecode is true. Each failure
            // branch below sets TalsaTixStatusCode to 1, while the success branches leave it
            // unset.
            var data = await response.Content.ReadAsDecompressedStringAsync(GZipDecode);
            if (string.IsNullOrWhiteSpace(data))
            {
                responseObject.HttpStatusCode = response.StatusCode.ToHttpStatusCodeInt();
                // HttpPathName records the full request URL, query string included, for
                // diagnostics.
                responseObject.HttpPathName = response.RequestMessage.RequestUri.ToString();
                responseObject.TalsaTixStatusCode = 1;
                responseObject.TalsaTixStatusMessage = $"response object data is null";
                responseObject.ExceptionMessage = ToExceptionMessage(exception);
                responseObject.TraceMessage = exception?.StackTrace;
                return responseObject;
            }

            if (isSyncResultFormat)
            {
                // FormatSynchResult keeps only the top-level "results" member. A body
                // {"results":{...},"other":1} is therefore read as just the inner object. A body
                // with no results member serialises to "null", so data2 is null and the failure
                // branch runs.
                var data2 = JsonConvert.DeserializeObject<TOut>(FormatSynchResult(data), TalsaTixJsonSettings.GetSerializerSettings());
                if (data2 == null)
                {
                    responseObject.HttpStatusCode = response.StatusCode.ToHttpStatusCodeInt();
                    responseObject.HttpPathName = response.RequestMessage.RequestUri.ToString();
                    responseObject.TalsaTixStatusCode = 1;
                    responseObject.TalsaTixStatusMessage = $"response object data is null";
                    responseObject.ExceptionMessage = ToExceptionMessage(exception);
                    responseObject.TraceMessage = exception?.StackTrace;
                }
                else
                {
                    responseObject.HttpStatusCode = response.StatusCode.ToHttpStatusCodeInt();
                    responseObject.HttpPathName = response.RequestMessage.RequestUri.ToString();
                    responseObject.ResponseData = data2;
                }
            }
            else 
            {
                // Here the whole body is itself a TalsaTixHttpMobileResponse.
                var data3 = JsonConvert.DeserializeObject<TalsaTixHttpMobileResponse<TOut>>(data, TalsaTixJsonSettings.GetSerializerSettings());
                // data3 is null when the body is the JSON literal null.
                if (data3 == null)
                {
                    responseObject.HttpStatusCode = response.StatusCode.ToHttpStatusCodeInt();
                    responseObject.HttpPathName = response.RequestMessage.RequestUri.ToString();
                    responseObject.TalsaTixStatusCode = 1;
                    responseObject.TalsaTixStatusMessage = $"response object data is null";
                    responseObject.ExceptionMessage = ToExceptionMessage(exception);
                    responseObject.TraceMessage = exception?.StackTrace;
                }
                else
                {
                    // The server's own fields replace everything set above, including
                    // HttpStatusCode and HttpPathName. The reply's real HTTP status is therefore
                    // not kept unless the body carries it.
                    responseObject = data3;
                }
            }

            return responseObject;
        }

        private ITalsaTixHttpMobileResponse<TOut> HidrateResponseAndThrowMobileException2<TOut>(ITalsaTixHttpMobileResponse<TOut> responseObject, Exception exception) where TOut : class
        {
            if (!responseObject.IsSuccessful)
            {
                var sb = new StringBuilder();
                sb.Append($"Failed:");
                sb.AppendFormat($" |Method:" + responseObject.HttpPathName);
                sb.AppendFormat($" |HttpCode:{responseObject.HttpStatusCode}");
                sb.AppendFormat($" |HttpMsg:" + responseObject.HttpStatusCode.ToHttpStatusCodeString());
                sb.AppendFormat($" |TalsaTixCode:{responseObject.TalsaTixStatusCode}");
                sb.AppendFormat($" |TalsaTixMsg:" + responseObject.TalsaTixStatusMessage);
                sb.AppendFormat($" |Time:" + responseObject.ExecutionTime);
                sb.AppendFormat($" |Exception:" + responseObject.ExceptionMessage);
                sb.AppendFormat($" |Trace:" + responseObject.TraceMessage);

                var message = sb.ToString();

                if (responseObject.ExceptionMessage.ToLowerInvariant().Contains("Validation Error".ToLowerInvariant()))
                {
                    throw new TalsaTixMobileValidationException(message, exception);
                }
                else if (responseObject.HttpStatusCode == HttpStatusCode.Unauthorized.ToHttpStatusCodeInt())
                {
                    throw new TalsaTixMobileUnauthorizedException(message, exception);
                }
                else if (responseObject.HttpStatusCode == HttpStatusCode.Forbidden.ToHttpStatusCodeInt())
                {
                    throw new TalsaTixMobileForbiddenException(message, exception);
                }
                else if (responseObject.HttpStatusCode == HttpStatusCode.NotFound.ToHttpStatusCodeInt())
                {
                    throw new MobileNotFoundException(message);
                }
                else
                {
                    throw new TalsaTixMobileUIException(responseObject.HttpStatusCode, message, exception);
                }
            }

            return responseObject;
        }

        /// <summary>
        /// Returns a message from at most two levels down: the inner-inner exception's message if
        /// there is one, else the inner exception's, else its own. Deeper levels are ignored, and a
        /// null exception gives null.
        /// </summary>
        private string ToExceptionMessage(Exception exception)
        {
            if (exception == null)
            {
                return null;
            }

            if (exception.InnerException != null)
            {
                if (exception.InnerException.InnerException == null)
                    return exception.InnerException.Message;

                return exception.InnerException.InnerException.Message;
            }

            return exception.Message;
        }

        /// <summary>
        /// Parses the body without the shared settings, then re-serialises just the "results" value
        /// to a string so it can be deserialised again as TOut with those settings. The body must
        /// be a JSON object for the indexer to work.
        /// </summary>
        private string FormatSynchResult(string responseData)
        {
            dynamic synchResultRaw = JsonConvert.DeserializeObject<object>(responseData);
            var synchResult = JsonConvert.SerializeObject(synchResultRaw["results"]);
            return synchResult;
        }


        /// <summary>
        /// Replaces the shared client for every instance and adds the JSON and gzip headers and the
        /// timeout to it. HttpClient rejects a Timeout change once it has sent a request, so the
        /// client passed in must be unused. A null argument keeps the current client.
        /// </summary>
        public static void SetHttpClientInstance(HttpClient httpClient)
        {
            if (httpClient != null)
            {
                _httpClient = httpClient;
                _httpClient.DefaultRequestHeaders.Accept.Add(JsonContentType);
                _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(AcceptEncoding);
                _httpClient.Timeout = TimeSpan.FromSeconds(TimeoutInSeconds);
            }
        }

        /// <summary>
        /// Builds a new shared client around the given handler with the same headers and timeout;
        /// the previous client is replaced, not disposed. A null handler is ignored.
        /// </summary>
        public static void SetHttpClientInstanceMessageHandler(HttpMessageHandler messageHandler)
        {
            if (messageHandler != null)
            {
                _httpClient = new HttpClient(messageHandler);
                _httpClient.DefaultRequestHeaders.Accept.Add(JsonContentType);
                _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(AcceptEncoding);
                _httpClient.Timeout = TimeSpan.FromSeconds(TimeoutInSeconds);
            }
        }

    }
}

/*
 * Sends JSON requests to the mobile web API over one static HttpClient shared by all instances,
 * and turns the replies into typed objects or typed exceptions. The SubmitWebRequestAsync
 * overloads first check the org requirement. SendHttpRequestMessage then builds the URL, headers
 * and body from the session parameters and sends with a cancellation timeout.
 * CreateHttpMobileResponse<TOut> unwraps the server's response envelope and throws a validation,
 * unauthorized, forbidden, not-found or UI exception when that envelope reports failure. GetAsync
 * applies the same throw rules through ReceiveHttpResponseMessage but deserializes the body
 * straight into TOut. Each send stores a new CorrelationId on the instance, and the later error
 * messages read it.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using TalsaTix.Mobile.Core.WebApi.Shared.Extensions;
using TalsaTix.Mobile.Core.WebApi.Shared.ReqDtos;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using TalsaTix.Mobile.Core.WebApi.Shared.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Http
{
    /// <summary>
    ///     FleetMobile Core HttpClient
    /// </summary>
    public class TalsaTixMobileHttpClient : ITalsaTixMobileHttpClient
    {
        /******************************************************************
               CORE HTTP REQUEST CONFIGURATION PARAMETERS for INSTANCE
       ******************************************************************/
        private const double Timeout100Seconds = 100.0;
        /// <summary>
        /// Fixed Timeout of the shared client. It bounds every request, even when a caller passes a
        /// longer per-request period.
        /// </summary>
        public const double Timeout180Seconds = 180.0;


        /************ SYNCHRONOUS SHARED/STATIC REQUEST HTTPCLIENT ************/
        private static HttpClient _httpClient;
        /// <summary>
        /// These header values are added both to the shared client's default headers and again to
        /// each request message built here.
        /// </summary>
        public static readonly MediaTypeWithQualityHeaderValue JsonContentType = MediaTypeWithQualityHeaderValue.Parse("application/json");
        public static readonly StringWithQualityHeaderValue AcceptEncoding = StringWithQualityHeaderValue.Parse("gzip");

        /// <summary>
        /// Static, so changing it changes body decoding for every instance.
        /// SetHttpClientInstanceMessageHandler assigns it.
        /// </summary>
        public static bool GZipDecoding { get; set; } = true;

        private bool _isDisposed;


        /// <summary>
        /// The request methods here take the server address from
        /// sessionParameters.ServerInstanceUrl or from the requestUrl argument, not from this
        /// property.
        /// </summary>
        public string InstanceUrl { get; set; }

        /// <summary>
        /// Overwritten by each SendHttpRequestMessage call. The latest value is what the response
        /// handlers put into error messages and into the returned response.
        /// </summary>
        public long CorrelationId { get; set; }

        public TalsaTixMobileHttpClient()
              : this(null)
        {
        }

        public TalsaTixMobileHttpClient(string instanceUrl)
        {
            InstanceUrl = instanceUrl;
        }

        ~TalsaTixMobileHttpClient()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Idempotent through _isDisposed. It only clears InstanceUrl and never disposes the shared
        /// static client, because other instances still use it.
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

        public HttpClient GetHttpClient(double timeout = 0)
        {
            // Lazily created, static and shared by every instance. Its Timeout is fixed at 180 s
            // and the timeout argument is not used here, so per-request limits come only from the
            // cancellation token in SendHttpRequestMessage.
            if (_httpClient == null)
            {
                _httpClient = new HttpClient();
                _httpClient.DefaultRequestHeaders.Accept.Add(JsonContentType);
                _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(AcceptEncoding);
                _httpClient.Timeout = TimeSpan.FromSeconds(Timeout180Seconds);
            }

            return _httpClient;
        }

        #region GET

        /// <summary>
        /// Uses HttpClient.GetStringAsync, which throws HttpRequestException on a non-success
        /// status, so the typed exception mapping is not applied here. An empty body yields null.
        /// </summary>
        public async Task<TOut> GetStringAsync<TOut>(string requestUrl)
            where TOut : class
        {
            if (string.IsNullOrEmpty(requestUrl))
            {
                throw new Exception("The URL for the Web Server is NOT set");
            }

            var responseMessageString = await GetHttpClient().GetStringAsync(requestUrl);
            return !string.IsNullOrEmpty(responseMessageString)
                ? JsonConvert.DeserializeObject<TOut>(responseMessageString, TalsaTixJsonSettings.GetSerializerSettings())
                : default(TOut);
        }

        /// <summary>
        /// Unlike GetStringAsync, non-success replies go through ReceiveHttpResponseMessage, which
        /// turns them into the typed mobile exceptions.
        /// </summary>
        public async Task<TOut> GetAsync<TOut>(string requestUrl)
                    where TOut : class
        {
            if (string.IsNullOrEmpty(requestUrl))
            {
                throw new Exception("The URL for the Web Server is NOT set");
            }

            HttpResponseMessage response = await GetHttpClient().GetAsync(requestUrl);

            return await ReceiveHttpResponseMessage<TOut>(response);
        }

        #endregion GET

        /// <summary>
        /// Sends no session headers, correlation id or per-request timeout, so only the shared
        /// client's 180 s Timeout applies. The HTTP status is not checked; the tuple comes only
        /// from the parsed body.
        /// </summary>
        public async Task<(int, string)> PostTalsatixIdentityForgotPasswordAsync(string requestUrl, object bodyData)
        {
            if (string.IsNullOrEmpty(requestUrl))
            {
                throw new Exception("The URL for the Web Server is NOT set");
            }

            var httpRequestMessage = new HttpRequestMessage(new HttpMethod(CoreEnums.HttpMethodName.Post.ToString().ToUpper()), requestUrl);

            httpRequestMessage.Headers.Accept.Add(JsonContentType);
            httpRequestMessage.Headers.AcceptEncoding.Add(AcceptEncoding);

            // A null body sends a POST without content.
            if (bodyData != null)
            {
                var json = JsonConvert.SerializeObject(bodyData, Formatting.None, TalsaTixJsonSettings.GetSerializerSettings());
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                httpRequestMessage.Content = httpContent;
            }

            var response = await GetHttpClient().SendAsync(httpRequestMessage);

            return await CreateHttpMobileResponse(response);
        }

        #region POST - SubmitWebRequestAsync<T>

        public async Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(WebRouteDefinition webRoute, DtoRequestBase reqData, ITalsaTixMobileWebApiParameters sessionParameters, bool requiresValidOrg = false, TOut t = null)
            where TOut : class
        {
            // Uses the 100 s default period. Passing it on is the same as passing 0, because
            // SendHttpRequestMessage falls back to 100 s in both cases.
            return await SubmitWebRequestAsync(webRoute, reqData, sessionParameters, Timeout100Seconds, requiresValidOrg, t);
        }
        /// <summary>
        /// Send Data with direct user input from a client Post/Put only
        /// </summary>
        public async Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(WebRouteDefinition webRoute, DtoRequestBase reqData, ITalsaTixMobileWebApiParameters sessionParameters, double timeoutPeriod, bool requiresValidOrg = false, TOut t = null)
            where TOut : class
        {
            // When an org is required but sessionParameters is null or OrgId is 0, no request is
            // sent. The caller gets an empty response carrying t as its data, with the
            // constructor's default status values.
            if (requiresValidOrg)
            {
                if (sessionParameters == null || sessionParameters.OrgId == 0)
                {
                    return new TalsaTixHttpMobileResponse<TOut> { ResponseData = t };
                }
            }
            // The HTTP verb comes from webRoute.HttpMethod, not from the overload chosen. This
            // overload sends reqData as the body and has no query parameters.
            var response = await SendHttpRequestMessage(webRoute.HttpMethod, webRoute, reqData, sessionParameters, null, timeoutPeriod);
            return await CreateHttpMobileResponse<TOut>(response, sessionParameters, null);
        }
        #endregion POST - SubmitWebRequestAsync<T>

        #region Get - SubmitWebRequestAsync<T>

        public async Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(WebRouteDefinition webRoute, ITalsaTixMobileWebApiParameters sessionParameters, IDictionary<string, string> parameters, bool requiresValidOrg = false, TOut t = null)
            where TOut : class
        {
            // Uses the 100 s default period.
            return await SubmitWebRequestAsync(webRoute, sessionParameters, parameters, Timeout100Seconds, requiresValidOrg, t);
        }
        public async Task<ITalsaTixHttpMobileResponse<TOut>> SubmitWebRequestAsync<TOut>(WebRouteDefinition webRoute, ITalsaTixMobileWebApiParameters sessionParameters, IDictionary<string, string> parameters, double timeoutPeriod, bool requiresValidOrg = false, TOut t = null)
            where TOut : class
        {
            if (requiresValidOrg)
            {
                if (sessionParameters == null || sessionParameters.OrgId == 0)
                {
                    return new TalsaTixHttpMobileResponse<TOut> { ResponseData = t };
                }
            }

            // Passes null reqData, so no body and no org id header are sent. Only the route and
            // query parameters shape the request.
            var response = await SendHttpRequestMessage(webRoute.HttpMethod, webRoute, null, sessionParameters, parameters, timeoutPeriod);
            return await CreateHttpMobileResponse<TOut>(response, sessionParameters, null);
        }
        #endregion Get - SubmitWebRequestAsync<T>

        /// <summary>
        /// sessionParameters must not be null, since it is read right away. This method writes
        /// PlatformType and EnvironmentName back into it, so those defaults persist for later calls
        /// with the same object.
        /// </summary>
        private async Task<HttpResponseMessage> SendHttpRequestMessage(CoreEnums.HttpMethodName httpMethod, WebRouteDefinition webRoute, DtoRequestBase reqData, ITalsaTixMobileWebApiParameters sessionParameters, IDictionary<string, string> parameters, double timeoutPeriod)
        {
            CorrelationId = GeneratorUtils.GetNextCorrelationId();
            if (sessionParameters.PlatformType == CoreEnums.TalsaTixPlatformType.None)
            {
                sessionParameters.PlatformType = CoreEnums.TalsaTixPlatformType.LightFleet;
            }

            // The environment is inferred from the server URL only when none is set. A URL
            // that is not valid leaves it blank, and then no env header is sent.
            if (string.IsNullOrWhiteSpace(sessionParameters.EnvironmentName))
            {
                sessionParameters.EnvironmentName = sessionParameters.ServerInstanceUrl.ToEnvironmentName();
            }

            if (string.IsNullOrEmpty(sessionParameters.ServerInstanceUrl))
            {
                throw new Exception("The URL for the Web Server is NOT set");
            }

            var localInstanceUrl = sessionParameters.ServerInstanceUrl;
            if (reqData != null)
            {
                // Lets the session parameters change reqData through the ref before anything reads
                // it. It must stay ahead of the org id header and the JSON serialization, which
                // use the updated object.
                sessionParameters.UpdateRequestParameters(ref reqData);
            }
            var queryUrl = webRoute.ToUri(parameters, true);
            if (!string.IsNullOrEmpty(queryUrl))
            {
                localInstanceUrl = localInstanceUrl.TrimEnd('/') + '/' + queryUrl.TrimStart('/');
            }

            var localTimeoutPeriod = Timeout100Seconds;
            // 0 or 100 leave 100 s. Any other value is used as given, for example 30 gives 30 s. A
            // value such as 250 sets a 250 s token, but the shared client's 180 s Timeout ends the
            // request first.
            if (timeoutPeriod != 0 && Timeout100Seconds != timeoutPeriod)
            {
                localTimeoutPeriod = timeoutPeriod;
            }

            var httpRequestMessage = new HttpRequestMessage(new HttpMethod(httpMethod.ToString().ToUpper()), localInstanceUrl);
            // Stores the chosen period in the request's property bag under "RequestTimeout". The
            // cancellation token below is what enforces it in this method.
            httpRequestMessage.Properties["RequestTimeout"] = TimeSpan.FromSeconds(localTimeoutPeriod);
            httpRequestMessage.Headers.Accept.Add(JsonContentType);
            httpRequestMessage.Headers.AcceptEncoding.Add(AcceptEncoding);

            httpRequestMessage.Headers.Add("x-talsatix-fleet-cid", CorrelationId.ToEmptyString());

            if (reqData != null)
            {
                // The org id is read from reqData after UpdateRequestParameters, not from
                // sessionParameters.
                httpRequestMessage.Headers.Add("x-talsatix-fleet-orgid", reqData.OrgId.ToString());
            }

            // Always true at this point, because None was replaced with LightFleet above. The
            // header carries the enum's integer value.
            if (sessionParameters.PlatformType != CoreEnums.TalsaTixPlatformType.None)
            {
                httpRequestMessage.Headers.Add("x-talsatix-fleet-plat", ((int)sessionParameters.PlatformType).ToString());
            }

            if (!string.IsNullOrWhiteSpace(sessionParameters.EnvironmentName))
            {
                httpRequestMessage.Headers.Add("x-talsatix-fleet-env", sessionParameters.EnvironmentName);
            }

            // An AccountId of 0 sends no account header.
            if (sessionParameters.AccountId != 0)
            {
                httpRequestMessage.Headers.Add("x-talsatix-fleet-acc", sessionParameters.AccountId.ToNullString());
            }

            if (!string.IsNullOrWhiteSpace(sessionParameters.UserName))
            {
                httpRequestMessage.Headers.Add("x-talsatix-fleet-usn", sessionParameters.UserName);
            }

            if (!string.IsNullOrWhiteSpace(sessionParameters.SessionToken))
            {
                httpRequestMessage.Headers.Add("Authorization", "Bearer " + sessionParameters.SessionToken);
            }

            if (reqData != null)
            {
                var json = JsonConvert.SerializeObject(reqData, Formatting.None, TalsaTixJsonSettings.GetSerializerSettings());
                var httpContent = new StringContent(json, Encoding.UTF8, "application/json");
                httpRequestMessage.Content = httpContent;
            }

            try
            {
                // The token source is disposed when the using block ends, which is safe because
                // the await completes the send inside it. When it fires, SendAsync throws a
                // cancellation exception that is written out and rethrown.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds((double)localTimeoutPeriod)))
                {
                    return await GetHttpClient(localTimeoutPeriod).SendAsync(httpRequestMessage, cts.Token).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Receive a valid response from web Api
        /// </summary>
        /// <typeparam name="TOut"></typeparam>
        /// <param name="response"></param>
        /// <returns></returns>
        private async Task<TOut> ReceiveHttpResponseMessage<TOut>(HttpResponseMessage response)
        {
            // The body is read before the status check so the raw text can be put into the
            // exceptions as their inner message.
            var responseString = await response.Content.ReadAsDecompressedStringAsync(GZipDecoding);
            if (!response.IsSuccessStatusCode)
            {
                var builder = new StringBuilder();
                builder.Append("Failed Mobile API Request :");
                builder.AppendFormat($" |CorId-'{CorrelationId}'");
                builder.AppendFormat($" |Method-'{response.RequestMessage.Method}'");
                builder.AppendFormat($" |Url-'{response.RequestMessage.RequestUri}'");
                builder.AppendFormat($" |Code-'{response.StatusCode}'");
                builder.AppendFormat(" |Reason-'" + response.ReasonPhrase + "'");

                var errorMessage = builder.ToString();// of failing request
                var exceptionMessage = responseString;

                // The text check runs before the status codes, so any failed reply whose body
                // contains "validation error" in any letter case becomes a validation exception,
                // even a 401 or 404.
                if (responseString.ToLowerInvariant().Contains("Validation Error".ToLowerInvariant()))
                {
                    throw new TalsaTixMobileValidationException(errorMessage, new Exception(exceptionMessage));
                }

                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    throw new TalsaTixMobileUnauthorizedException(errorMessage, new Exception(exceptionMessage));
                }

                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    throw new TalsaTixMobileForbiddenException(errorMessage, new Exception(exceptionMessage));
                }

                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new MobileNotFoundException(errorMessage, new Exception(exceptionMessage));
                }

                // Every other failed status becomes a UI exception that carries the numeric code,
                // the raw body and the reason phrase.
                throw new TalsaTixMobileUIException((int)response.StatusCode, errorMessage, new Exception(exceptionMessage), responseString, response.ReasonPhrase);
            }

            // An empty successful body yields the default, null for reference types.
            return !string.IsNullOrEmpty(responseString)
                ? JsonConvert.DeserializeObject<TOut>(responseString, TalsaTixJsonSettings.GetSerializerSettings())
                : default(TOut);
        }

        /// <summary>
        /// POST Model Response
        /// </summary>
        /// <typeparam name="TOut"></typeparam>
        /// <param name="response"></param>
        /// <param name="exception"></param>
        /// <returns></returns>
        private async Task<ITalsaTixHttpMobileResponse<TOut>> CreateHttpMobileResponse<TOut>(HttpResponseMessage response, ITalsaTixMobileWebApiParameters sessionParameters, Exception exception)
             where TOut : class
        {
            // Starts as a local failure envelope that is returned only on the early paths or when
            // the server envelope is not adopted below.
            ITalsaTixHttpMobileResponse<TOut> responseObject = new TalsaTixHttpMobileResponse<TOut>();

            responseObject.CorrelationId = CorrelationId;
            responseObject.ExecutionTime = "10ms";

            // A null response produces a 503 with status code 1 and the exception text, and
            // nothing is thrown. The shown callers pass null for exception, so ExceptionMessage
            // stays null.
            if (response == null)
            {
                responseObject.HttpStatusCode = CoreExtensions.ToHttpStatusCodeInt(HttpStatusCode.ServiceUnavailable);
                responseObject.TalsaTixStatusCode = 1;
                responseObject.TalsaTixStatusMessage = $"Could not connect to the WebAPI";
                responseObject.ExceptionMessage = ToExceptionMessage(exception);
                return responseObject;
            }

            var responseString = await response.Content.ReadAsDecompressedStringAsync(GZipDecoding);
            // An empty body does not throw, even for a failed status. The actual HTTP code is
            // returned with status code 1.
            if (string.IsNullOrWhiteSpace(responseString))
            {
                responseObject.HttpStatusCode = CoreExtensions.ToHttpStatusCodeInt(response.StatusCode);
                responseObject.HttpPathName = response.RequestMessage.RequestUri.ToString();
                responseObject.TalsaTixStatusCode = 1;
                responseObject.TalsaTixStatusMessage = $"response object data is null";
                responseObject.ExceptionMessage = ToExceptionMessage(exception);
                responseObject.TraceMessage = exception?.StackTrace;
                return responseObject;
            }

            TalsaTixHttpMobileResponse<TOut> obj = null;
            try
            {
                // The first attempt uses the shared serializer settings. An exception or a null
                // result leads to a second attempt with Json.NET defaults, which is not inside the
                // try, so a failure there propagates.
                obj = JsonConvert.DeserializeObject<TalsaTixHttpMobileResponse<TOut>>(responseString, TalsaTixJsonSettings.GetSerializerSettings());
            }
            catch (Exception e)
            {
                obj = null;
                Console.WriteLine(e);
            }
            //Retry
            if (obj == null)
            {
                obj = JsonConvert.DeserializeObject<TalsaTixHttpMobileResponse<TOut>>(responseString);
            }
            // Besides a null result, a zero CorrelationId on the local envelope (copied from the
            // instance above) also keeps the local envelope. In that case the server's parsed
            // object is discarded.
            if (obj == null || responseObject.CorrelationId == 0)
            {
                responseObject.HttpStatusCode = CoreExtensions.ToHttpStatusCodeInt(response.StatusCode);
                responseObject.HttpPathName = response.RequestMessage.RequestUri.ToString();
                responseObject.TalsaTixStatusCode = 1;
                responseObject.TalsaTixStatusMessage = $"response object data is null";
                responseObject.ExceptionMessage = ToExceptionMessage(exception);
                responseObject.TraceMessage = exception?.StackTrace;
            }
            else
            {
                // From here on the server's envelope is used as is, including its own
                // CorrelationId, ExecutionTime and IsSuccessful.
                responseObject = obj;
            }

            if (!responseObject.IsSuccessful)
            {
                var builder = new StringBuilder();
                builder.Append("Failed Mobile API Request :");
                builder.AppendFormat($" |CorId-'{CorrelationId}'");
                builder.AppendFormat($" |Method-'{response.RequestMessage.Method}'");
                builder.AppendFormat($" |Url-'{response.RequestMessage.RequestUri}'");
                builder.AppendFormat($" |Code-'{response.StatusCode}'");
                builder.AppendFormat(" |Reason-'" + response.ReasonPhrase + "'");
                var errorMessage = builder.ToString();// of failing request
                var exceptionMessage = responseString;

                // As in ReceiveHttpResponseMessage, the validation text check comes first.
                if (responseString.ToLowerInvariant().Contains("Validation Error".ToLowerInvariant()))
                {
                    throw new TalsaTixMobileValidationException(errorMessage, new Exception(exceptionMessage));
                }

                // The 401, 403 and 404 checks read the status code from the envelope, which the
                // server may set apart from the real HTTP status.
                if (responseObject.HttpStatusCode == (int)HttpStatusCode.Unauthorized)
                {
                    throw new TalsaTixMobileUnauthorizedException(errorMessage, new Exception(exceptionMessage));
                }

                if (responseObject.HttpStatusCode == (int)HttpStatusCode.Forbidden)
                {
                    throw new TalsaTixMobileForbiddenException(errorMessage, new Exception(exceptionMessage));
                }

                if (responseObject.HttpStatusCode == (int)HttpStatusCode.NotFound)
                {
                    throw new MobileNotFoundException(errorMessage, new Exception(exceptionMessage));
                }

                // The fallback exception uses the real HTTP status of the reply, not the
                // envelope's code. For example, an envelope reporting 500 inside an HTTP 200 reply
                // raises a UI exception with code 200.
                throw new TalsaTixMobileUIException((int)response.StatusCode, errorMessage, new Exception(exceptionMessage), responseString, response.ReasonPhrase);
            }

            return responseObject;
        }

        /// <summary>
        /// CHECK IDENTITY FOR USER
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        private async Task<(int, string)> CreateHttpMobileResponse(HttpResponseMessage response)
        {
            // The tuple is (status, message). A missing response maps to 400, and an empty or
            // unparsable body maps to 404. Otherwise the server's Status and Message are passed
            // through, whatever the HTTP status was.
            if (response == null)
            {
                return (400, "Invalid request");
            }

            var responseString = await response.Content.ReadAsDecompressedStringAsync(GZipDecoding);
            if (string.IsNullOrWhiteSpace(responseString))
            {
                return (404, "invalid email address");
            }

            var responseData = JsonConvert.DeserializeObject<TalsaTixIdentityResponse>(responseString, TalsaTixJsonSettings.GetSerializerSettings());
            if (responseData == null)
            {
                return (404, "invalid email address");
            }

            return (responseData.Status, responseData.Message);
        }

        /// <summary>
        /// Builds a message from the envelope fields instead of the HTTP reply and applies the same
        /// order of checks: validation text, then 401, 403 and 404, then a UI exception. A
        /// successful envelope is returned unchanged.
        /// </summary>
        private ITalsaTixHttpMobileResponse<TOut> HidrateResponseAndThrowMobileException2<TOut>(ITalsaTixHttpMobileResponse<TOut> responseObject, Exception exception)
            where TOut : class
        {
            if (!responseObject.IsSuccessful)
            {
                var builder = new StringBuilder();
                builder.Append("Failed:");
                builder.AppendFormat($" " + CorrelationId);
                builder.AppendFormat($" |Method:" + responseObject.HttpPathName);
                builder.AppendFormat($" |HttpCode:{responseObject.HttpStatusCode}");
                builder.AppendFormat($" |HttpMsg:" + responseObject.HttpStatusCode.ToHttpStatusCodeString());
                builder.AppendFormat($" |TalsaTixCode:" + responseObject.TalsaTixStatusCode);
                builder.AppendFormat($" |TalsaTixMsg:" + responseObject.TalsaTixStatusMessage);
                builder.AppendFormat($" |Time:" + responseObject.ExecutionTime);
                builder.AppendFormat($" |Exception:" + responseObject.ExceptionMessage);
                builder.AppendFormat($" |Trace:" + responseObject.TraceMessage);

                var innerMessage = builder.ToString();

                // A null ExceptionMessage is treated as empty, so the text check cannot throw.
                if ((responseObject.ExceptionMessage ?? string.Empty).ToLowerInvariant().Contains("Validation Error".ToLowerInvariant()))
                {
                    throw new TalsaTixMobileValidationException(innerMessage, exception);
                }

                if (responseObject.HttpStatusCode == CoreExtensions.ToHttpStatusCodeInt(HttpStatusCode.Unauthorized))
                {
                    throw new TalsaTixMobileUnauthorizedException(innerMessage, exception);
                }

                if (responseObject.HttpStatusCode == CoreExtensions.ToHttpStatusCodeInt(HttpStatusCode.Forbidden))
                {
                    throw new TalsaTixMobileForbiddenException(innerMessage, exception);
                }

                if (responseObject.HttpStatusCode == CoreExtensions.ToHttpStatusCodeInt(HttpStatusCode.NotFound))
                {
                    // Unlike the other branches, the not-found exception here gets no inner
                    // exception.
                    throw new MobileNotFoundException(innerMessage);
                }

                throw new TalsaTixMobileUIException(responseObject.HttpStatusCode, innerMessage, exception);
            }

            return responseObject;
        }

        /// <summary>
        /// Returns the message from at most two levels down. For A wrapping B, B's message is
        /// returned. For A wrapping B wrapping C, C's message is returned. Deeper chains still stop
        /// at C.
        /// </summary>
        private string ToExceptionMessage(Exception exception)
        {
            if (exception == null)
            {
                return null;
            }

            if (exception.InnerException != null)
            {
                return exception.InnerException.InnerException == null ? exception.InnerException.Message : exception.InnerException.InnerException.Message;
            }

            return exception.Message;
        }

        /// <summary>
        /// Shape of the identity reply body. The integer Status and the Message are returned as the
        /// tuple.
        /// </summary>
        private class TalsaTixIdentityResponse
        {
            public int Status { get; set; }
            public string Message { get; set; }
        }

        #region Set Instances of HttpClients

        /// <summary>
        /// Replaces the client used by every instance and adds the JSON and gzip default headers. A
        /// null argument leaves the current client in place. Setting Timeout throws if the given
        /// client has already sent a request.
        /// </summary>
        public static void SetHttpClientInstance(HttpClient httpClient)
        {
            if (httpClient != null)
            {
                _httpClient = httpClient;
                _httpClient.DefaultRequestHeaders.Accept.Add(JsonContentType);
                _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(AcceptEncoding);
                _httpClient.Timeout = TimeSpan.FromSeconds(Timeout180Seconds);
            }
        }
        public static void SetHttpClientInstanceMessageHandler(HttpMessageHandler messageHandler, bool gZipDecoding)
        {
            // The gzip flag is updated even when messageHandler is null and the client is kept.
            GZipDecoding = gZipDecoding;
            if (messageHandler != null)
            {
                // The new client is built on the given handler and gets the same default headers
                // and 180 s Timeout as the lazily created one.
                _httpClient = new HttpClient(messageHandler);
                _httpClient.DefaultRequestHeaders.Accept.Add(JsonContentType);
                _httpClient.DefaultRequestHeaders.AcceptEncoding.Add(AcceptEncoding);
                _httpClient.Timeout = TimeSpan.FromSeconds(Timeout180Seconds);
            }
        }
        #endregion Set Instances of HttpClients

    }
}

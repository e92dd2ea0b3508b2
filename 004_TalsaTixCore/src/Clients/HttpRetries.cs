/*
 * Sends HTTP requests built by caller-supplied factories through one HttpClient and turns the
 * responses into results or exceptions. Each public path first makes one direct attempt. A 400,
 * 401, 403 or 409 response (and a 404 for ExecuteAsync) becomes HttpInvalidRequestException at
 * once, with no retry. Any other failure borrows a RetryStrategy from a shared pool and runs the
 * same call again under it. The private marker exceptions are thrown by the three ExecuteHttp
 * variants only to steer this branching, and are converted to HttpInvalidRequestException wherever
 * they are caught.
 */
using System.Net;
using System.Runtime.CompilerServices;
using TalsaTix.Core.Caching;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization;

namespace TalsaTix.Core.Clients;

public class HttpRetries
{
    /// <summary>
    /// Shared by concurrent calls. Each retrying call holds one strategy from Allocate until its
    /// finally block calls Free.
    /// </summary>
    private readonly ObjectPool<RetryStrategy> _retryObjectPool;

    private readonly ISerializer _serializer;

    private readonly HttpClient _httpClient;

    /// <summary>
    /// All three dependencies are required. retryFactory is not called here; it is handed to the
    /// pool that Allocate draws from.
    /// </summary>
    public HttpRetries(HttpClient httpClient, ISerializer serializer, Func<RetryStrategy> retryFactory)
    {
        _retryObjectPool = new ObjectPool<RetryStrategy>(retryFactory
            ?? throw new ArgumentNullException(nameof(retryFactory)));
        _serializer = serializer
            ?? throw new ArgumentNullException(nameof(serializer));
        _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
    }

    /// <summary>
    /// Marker exceptions whose message is the response's reason phrase and body joined by a comma.
    /// They only route 4xx responses past the retry branch.
    /// </summary>
    private sealed class BadRequestException : HttpRequestException
    {
        public BadRequestException(string message) : base(message) { }
    }

    private sealed class NotfoundException : HttpRequestException
    {
        public NotfoundException(string message) : base(message) { }
    }

    private sealed class UnauthorizedException : HttpRequestException
    {
        public UnauthorizedException(string message) : base(message) { }
    }

    private sealed class ForbiddenException : HttpRequestException
    {
        public ForbiddenException(string message) : base(message) { }
    }

    private sealed class ConflictException : HttpRequestException
    {
        public ConflictException(string message) : base(message) { }
    }

    /// <summary>
    /// The one status-specific exception that callers see. StatusCode holds the HTTP code, and
    /// Message follows the pattern "Response status code does not indicate success: 409
    /// (Conflict,{body})."
    /// </summary>
    public sealed class HttpInvalidRequestException : HttpRequestException
    {
        public HttpInvalidRequestException(string message, HttpStatusCode statusCode)
            : base(message) => StatusCode = statusCode;

        public HttpStatusCode StatusCode { get; set; }
    }

    /// <summary>
    /// The same as GetAsync without a token. The caller-info values are filled in at this call
    /// site, so the strategy receives "Get", this file and this line rather than the code that
    /// called Get.
    /// </summary>
    public async Task<T> Get<T>(Func<HttpRequestMessage> requestFunc)
        where T : class
    {
        return await GetAsync<T>(requestFunc, CancellationToken.None)
            .ConfigureAwait(false);
    }

    public async Task<T> GetAsync<T>(Func<HttpRequestMessage> requestFunc)
        where T : class
    {
        return await GetAsync<T>(requestFunc, CancellationToken.None)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Passes the caller's own member, file and line through, so the retry strategy receives the
    /// real origin of the call.
    /// </summary>
    public async Task<T> GetAsync<T>(Func<HttpRequestMessage> requestFunc,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
        where T : class
    {
        return await GetAsync<T>(requestFunc, CancellationToken.None, callerMemberName,
            callerFilePath, callerLineNumber).ConfigureAwait(false);
    }

    /// <summary>
    /// Worked cases: a 400 on the first attempt is rethrown as HttpInvalidRequestException with
    /// StatusCode BadRequest and is not retried. A 500 makes EnsureSuccessStatusCode throw
    /// HttpInvalidRequestException; none of the typed catches match it, so it falls to the retry
    /// branch. A 204 or 404 yields null, and a 2xx response yields the deserialized body.
    /// </summary>
    public async Task<T> GetAsync<T>(Func<HttpRequestMessage> requestFunc,
        CancellationToken cancelationToken,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
        where T : class
    {
        try
        {
            return await ExecuteHttp<T>(requestFunc, cancelationToken)
                .ConfigureAwait(false);
        }
        catch (BadRequestException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {400} ({ex.Message}).",
                HttpStatusCode.BadRequest);
        }
        catch (UnauthorizedException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {401} ({ex.Message}).",
                HttpStatusCode.Unauthorized);
        }
        catch (ForbiddenException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {403} ({ex.Message}).",
                HttpStatusCode.Forbidden);
        }
        catch (ConflictException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {409} ({ex.Message}).",
                HttpStatusCode.Conflict);
        }
        catch
        {
            // Reached for every other exception from the first attempt, including network errors,
            // cancellation and the generic HttpInvalidRequestException. That first exception is
            // discarded, and the strategy runs the whole call again.
            var retry = _retryObjectPool.Allocate();
            try
            {
                return await retry.ExecuteActionAsync(
                    async () =>
                    {
                        try
                        {
                            // requestFunc is invoked again on each attempt to build a fresh
                            // HttpRequestMessage, because HttpClient will not send the same
                            // message instance twice.
                            return await ExecuteHttp<T>(requestFunc, cancelationToken).ConfigureAwait(false);
                        }
                        catch (HttpRequestException ex) when (ex is BadRequestException or UnauthorizedException
                            or ForbiddenException or NotfoundException or ConflictException)
                        {
                            // Converting inside the lambda means the strategy sees
                            // HttpInvalidRequestException rather than a private marker type. How
                            // it treats that exception is decided by RetryStrategy.
                            throw ToInvalidRequest(ex);
                        }
                    },
                    cancelationToken,
                    callerMemberName: callerMemberName,
                    callerFilePath: callerFilePath,
                    callerLineNumber: callerLineNumber).ConfigureAwait(false);
            }
            finally
            {
                // Returns the strategy to the pool whether the retried call succeeds, throws or is
                // cancelled.
                _retryObjectPool.Free(retry);
            }
        }
    }

    /// <summary>
    /// The counterpart of Get for calls with no response body. As with Get, the caller info passed
    /// on names this method and this file.
    /// </summary>
    public async Task Execute(Func<HttpRequestMessage> requestFunc)
    {
        await ExecuteAsync(requestFunc, CancellationToken.None)
            .ConfigureAwait(false);
    }

    public async Task ExecuteAsync(Func<HttpRequestMessage> requestFunc)
    {
        await ExecuteAsync(requestFunc, CancellationToken.None)
           .ConfigureAwait(false);
    }

    public async Task ExecuteAsync(Func<HttpRequestMessage> requestFunc,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        await ExecuteAsync(requestFunc, CancellationToken.None, callerMemberName, callerFilePath,
            callerLineNumber).ConfigureAwait(false);
    }

    /// <summary>
    /// Unlike GetAsync, a 404 here is an error: ExecuteHttp throws NotfoundException, which is
    /// mapped to StatusCode NotFound without a retry. Any 2xx response counts as success, and its
    /// body is never read.
    /// </summary>
    public async Task ExecuteAsync(Func<HttpRequestMessage> requestFunc,
        CancellationToken cancelationToken,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        try
        {
            await ExecuteHttp(requestFunc, cancelationToken).ConfigureAwait(false);
        }
        catch (BadRequestException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {400} ({ex.Message}).",
                HttpStatusCode.BadRequest);
        }
        catch (UnauthorizedException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {401} ({ex.Message}).",
                HttpStatusCode.Unauthorized);
        }
        catch (ForbiddenException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {403} ({ex.Message}).",
                HttpStatusCode.Forbidden);
        }
        catch (NotfoundException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {404} ({ex.Message}).",
                HttpStatusCode.NotFound);
        }
        catch (ConflictException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {409} ({ex.Message}).",
                HttpStatusCode.Conflict);
        }
        catch
        {
            // The same retry branch as GetAsync, except that nothing is returned.
            var retry = _retryObjectPool.Allocate();
            try
            {
                await retry.ExecuteActionAsync(
                   async () =>
                   {
                       try
                       {
                           await ExecuteHttp(requestFunc, cancelationToken).ConfigureAwait(false);
                       }
                       catch (HttpRequestException ex) when (ex is BadRequestException or UnauthorizedException
                           or ForbiddenException or NotfoundException or ConflictException)
                       {
                           throw ToInvalidRequest(ex);
                       }
                   },
                   cancelationToken,
                   callerMemberName: callerMemberName,
                   callerFilePath: callerFilePath,
                   callerLineNumber: callerLineNumber).ConfigureAwait(false);
            }
            finally
            {
                _retryObjectPool.Free(retry);
            }
        }
    }

    public async Task<bool> ExecuteWithSuccess(Func<HttpRequestMessage> requestFunc)
    {
        return await ExecuteWithSuccessAsync(requestFunc, CancellationToken.None)
            .ConfigureAwait(false);
    }

    public async Task<bool> ExecuteWithSuccessAsync(Func<HttpRequestMessage> requestFunc)
    {
        return await ExecuteWithSuccessAsync(requestFunc, CancellationToken.None)
           .ConfigureAwait(false);
    }

    public async Task<bool> ExecuteWithSuccessAsync(Func<HttpRequestMessage> requestFunc,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        return await ExecuteWithSuccessAsync(requestFunc, CancellationToken.None, callerMemberName, callerFilePath,
            callerLineNumber).ConfigureAwait(false);
    }

    /// <summary>
    /// Reports a 2xx response as true and a 404 as false instead of throwing. For example, 200
    /// gives true, 404 gives false, 409 throws with StatusCode Conflict, and 503 is retried.
    /// </summary>
    public async Task<bool> ExecuteWithSuccessAsync(Func<HttpRequestMessage> requestFunc,
        CancellationToken cancelationToken,
        [CallerMemberName] string callerMemberName = "",
        [CallerFilePath] string callerFilePath = "",
        [CallerLineNumber] int callerLineNumber = 0)
    {
        try
        {
            return await ExecuteHttpWithSuccess(requestFunc, cancelationToken).ConfigureAwait(false);
        }
        catch (BadRequestException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {400} ({ex.Message}).",
                HttpStatusCode.BadRequest);
        }
        catch (UnauthorizedException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {401} ({ex.Message}).",
                HttpStatusCode.Unauthorized);
        }
        catch (ForbiddenException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {403} ({ex.Message}).",
                HttpStatusCode.Forbidden);
        }
        catch (ConflictException ex)
        {
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {409} ({ex.Message}).",
                HttpStatusCode.Conflict);
        }
        catch
        {
            var retry = _retryObjectPool.Allocate();
            try
            {
                return await retry.ExecuteActionAsync(
                    async () =>
                    {
                        try
                        {
                            return await ExecuteHttpWithSuccess(requestFunc, cancelationToken).ConfigureAwait(false);
                        }
                        catch (HttpRequestException ex) when (ex is BadRequestException or UnauthorizedException
                            or ForbiddenException or ConflictException)
                        {
                            // 404 is absent from this filter because ExecuteHttpWithSuccess
                            // returns false for it rather than throwing.
                            throw ToInvalidRequest(ex);
                        }
                    },
                    cancelationToken,
                    callerMemberName: callerMemberName,
                    callerFilePath: callerFilePath,
                    callerLineNumber: callerLineNumber).ConfigureAwait(false);
            }
            finally
            {
                _retryObjectPool.Free(retry);
            }
        }
    }

    /// <summary>
    /// The special codes are checked before EnsureSuccessStatusCode, so a 404 returns false instead
    /// of taking the generic error path. The response is disposed in finally on every exit.
    /// </summary>
    private async Task<bool> ExecuteHttpWithSuccess(Func<HttpRequestMessage> requestFunc,
        CancellationToken cancelationToken = default)
    {
        var request = requestFunc();
        var response = await SendHttpClientRequestAsync(request, cancelationToken).ConfigureAwait(false);
        try
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        // The reason phrase and body are joined with a comma, e.g. "Bad
                        // Request,{"field":"x"}". This text becomes the bracketed part of the
                        // final exception message.
                        throw new BadRequestException(reason + "," + error);
                    }
                case HttpStatusCode.Unauthorized:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new UnauthorizedException(reason + "," + error);
                    }
                case HttpStatusCode.Forbidden:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new ForbiddenException(reason + "," + error);
                    }
                case HttpStatusCode.NotFound:
                    {
                        return false;
                    }
                case HttpStatusCode.Conflict:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new ConflictException(reason + "," + error);
                    }
            }

            await EnsureSuccessStatusCode(response).ConfigureAwait(false);
            return true;
        }
        finally
        {
            response?.Dispose();
        }
    }

    /// <summary>
    /// Every client-error code it checks, 404 included, throws a marker exception. Other non-2xx
    /// codes, including 3xx and 5xx, reach EnsureSuccessStatusCode.
    /// </summary>
    private async Task ExecuteHttp(Func<HttpRequestMessage> requestFunc,
        CancellationToken cancelationToken = default)
    {
        var request = requestFunc();
        var response = await SendHttpClientRequestAsync(request, cancelationToken).ConfigureAwait(false);
        try
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new BadRequestException(reason + "," + error);
                    }
                case HttpStatusCode.Unauthorized:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new UnauthorizedException(reason + "," + error);
                    }
                case HttpStatusCode.Forbidden:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new ForbiddenException(reason + "," + error);
                    }
                case HttpStatusCode.NotFound:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new NotfoundException(reason + "," + error);
                    }
                case HttpStatusCode.Conflict:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new ConflictException(reason + "," + error);
                    }
            }

            await EnsureSuccessStatusCode(response).ConfigureAwait(false);
        }
        finally
        {
            response?.Dispose();
        }
    }

    /// <summary>
    /// A 204 or 404 is answered with null before the switch. Neither counts as an error, and 404
    /// never raises NotfoundException on this path.
    /// </summary>
    private async Task<T> ExecuteHttp<T>(Func<HttpRequestMessage> requestFunc,
        CancellationToken cancelationToken = default)
        where T : class
    {
        var request = requestFunc();
        var response = await SendHttpClientRequestAsync(request, cancelationToken).ConfigureAwait(false);
        try
        {
            if (response.StatusCode is HttpStatusCode.NoContent or HttpStatusCode.NotFound)
            {
                return null;
            }

            switch (response.StatusCode)
            {
                case HttpStatusCode.BadRequest:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new BadRequestException(reason + "," + error);
                    }
                case HttpStatusCode.Unauthorized:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new UnauthorizedException(reason + "," + error);
                    }
                case HttpStatusCode.Forbidden:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new ForbiddenException(reason + "," + error);
                    }
                case HttpStatusCode.Conflict:
                    {
                        var reason = response.ReasonPhrase;
                        var error = await GetErrorBody(response)
                                .ConfigureAwait(false);
                        throw new ConflictException(reason + "," + error);
                    }
            }

            // Any non-2xx code not handled above throws here, before any attempt to deserialize.
            await EnsureSuccessStatusCode(response).ConfigureAwait(false);
            // The stream is disposed when the method returns, before finally disposes the
            // response, so deserialization must finish inside DeserializeFromStream.
            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return _serializer.DeserializeFromStream<T>(stream);
        }
        finally
        {
            response?.Dispose();
        }
    }

    /// <summary>
    /// Virtual, so a subclass can change how requests go out; all three ExecuteHttp variants send
    /// through it. HttpClient.SendAsync does not throw on status codes, so those are judged by the
    /// callers.
    /// </summary>
    public virtual async Task<HttpResponseMessage> SendHttpClientRequestAsync(HttpRequestMessage request,
        CancellationToken cancelationToken)
    {
        return await _httpClient.SendAsync(request, cancelationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Maps each marker type to HttpInvalidRequestException with the matching status code and the
    /// same message pattern as the catch blocks. Any other HttpRequestException is returned
    /// unchanged, so rethrowing it keeps its original type.
    /// </summary>
    private static HttpRequestException ToInvalidRequest(HttpRequestException ex) => ex switch
    {
        BadRequestException => new HttpInvalidRequestException(
            $"Response status code does not indicate success: {400} ({ex.Message}).", HttpStatusCode.BadRequest),
        UnauthorizedException => new HttpInvalidRequestException(
            $"Response status code does not indicate success: {401} ({ex.Message}).", HttpStatusCode.Unauthorized),
        ForbiddenException => new HttpInvalidRequestException(
            $"Response status code does not indicate success: {403} ({ex.Message}).", HttpStatusCode.Forbidden),
        NotfoundException => new HttpInvalidRequestException(
            $"Response status code does not indicate success: {404} ({ex.Message}).", HttpStatusCode.NotFound),
        ConflictException => new HttpInvalidRequestException(
            $"Response status code does not indicate success: {409} ({ex.Message}).", HttpStatusCode.Conflict),
        _ => ex
    };

    /// <summary>
    /// Any status outside 200–299 becomes HttpInvalidRequestException carrying the numeric code.
    /// For example, a 503 with body "busy" gives "Response status code does not indicate success:
    /// 503 (busy)." with StatusCode ServiceUnavailable. The body is read before the content is
    /// disposed.
    /// </summary>
    private static async Task EnsureSuccessStatusCode(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            var error = await GetErrorBody(response).ConfigureAwait(false);
            response.Content?.Dispose();
            throw new HttpInvalidRequestException(
                $"Response status code does not indicate success: {(int)response.StatusCode} ({error}).",
                response.StatusCode);
        }
    }

    /// <summary>
    /// Returns the body text, or an empty string when there is no content or reading it throws, so
    /// building an error message cannot fail on its own.
    /// </summary>
    private static async Task<string> GetErrorBody(HttpResponseMessage response)
    {
        var body = string.Empty;
        if (response.Content != null)
        {
            try
            {
                body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch
            {
                // Best-effort only
            }
        }

        return body;
    }
}

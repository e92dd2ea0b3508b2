/*
 * Serves HTTP on a free loopback port and answers each path with a scripted JSON reply, sent
 * gzipped, or with 404 and an empty body. Reply and ReplyRaw fill a concurrent table that the
 * background Serve loop reads. Every request is queued in Requests before it is answered, and the
 * tests read that queue afterwards.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests.WebApi;

/// <summary>The fleet web API on 127.0.0.1: answers each route with its scripted envelope, gzipped, and records the requests.</summary>
public sealed class FleetServer : IDisposable
{
    public sealed record Request(string Method, string Path, string Query, WebHeaderCollection Headers, string Body)
    {
        /// <summary>
        /// The body is parsed on every access and throws if it is not JSON.
        /// </summary>
        public JObject Json => JObject.Parse(Body);
    }

    private readonly HttpListener _listener = new();
    /// <summary>
    /// Replies are keyed by path alone, with no method and no leading slash, so a GET and a POST to
    /// the same path get the same reply.
    /// </summary>
    private readonly ConcurrentDictionary<string, (int Status, string Body)> _replies = new();
    public ConcurrentQueue<Request> Requests { get; } = new();
    public string Url { get; }

    public FleetServer()
    {
        // Binding to port 0 lets the OS pick a free port, which the listener then takes over.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(Serve);
    }

    /// <summary>Answers <paramref name="path"/> (no leading slash) with the envelope around <paramref name="data"/>.</summary>
    public void Reply(string path, object data, int code = 200, string token = null, string exception = null) =>
        _replies[path] = (200, JsonConvert.SerializeObject(new { CorrelationId = 1, HttpStatusCode = code, ResponseData = data, SessionToken = token, ExceptionMessage = exception }));

    public void ReplyRaw(string path, int status, string body) => _replies[path] = (status, body);

    public Request Last(string path) => Requests.Last(r => r.Path == path);

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // Closing the listener makes GetContextAsync throw, which ends the loop.
            try { context = await _listener.GetContextAsync(); } catch { return; }
            var request = context.Request;
            var body = await new StreamReader(request.InputStream).ReadToEndAsync();
            var path = request.Url!.AbsolutePath.TrimStart('/');
            Requests.Enqueue(new Request(request.HttpMethod, path, request.Url.Query, (WebHeaderCollection)request.Headers, body));
            var (status, reply) = _replies.TryGetValue(path, out var r) ? r : (404, "");
            context.Response.StatusCode = status;
            if (reply.Length > 0)
            {
                using var zipped = new MemoryStream();
                // leaveOpen keeps the memory stream usable, and disposing the GZipStream here
                // writes its footer before ToArray reads the bytes.
                using (var gzip = new GZipStream(zipped, CompressionMode.Compress, true)) gzip.Write(Encoding.UTF8.GetBytes(reply));
                context.Response.AddHeader("Content-Encoding", "gzip");
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(zipped.ToArray());
            }
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();
}

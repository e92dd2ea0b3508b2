/*
 * Checks JsonTextSerializer's output and lenient input, then drives a MutableRestRepository
 * against a local HttpListener that answers each request from a queue of scripted statuses and
 * logs its method and path. The tests show how the repository maps statuses: a 404 on a read gives
 * null or false, and other failures throw HttpInvalidRequestException carrying the final status. A
 * server error is sent once more before failing. The request log proves which calls were repeated
 * and which were never sent.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TalsaTix.Core.Clients;
using TalsaTix.Core.Retries;
using TalsaTix.Core.Serialization.JsonText;
using TalsaTix.Core.Validation;
using Xunit;

namespace Tests.Core;

public class ClientsAndSerializationTests
{
    public class Item
    {
        public long Id { get; set; }
        /// <summary>
        /// Required makes AddAsync fail validation when Name is null, before any request is sent.
        /// </summary>
        [Required] public string Name { get; set; }
        public List<int> Values { get; set; }
    }

    /// <summary>
    /// Requests go to /items/{id} on the given server with a five-second timeout; the serializer is
    /// built as in the serializer test.
    /// </summary>
    private sealed class ItemRepository(string url) : MutableRestRepository<Item>("items", url,
        new JsonTextSerializer(false, true), () => new NoRetryStrategy(false), TimeSpan.FromSeconds(5));

    /// <summary>Answers each request with the next scripted status and body (500 when none is left).</summary>
    private sealed class ScriptedServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        /// <summary>
        /// Replies are taken in order, one per request; an empty queue gives status 500 with an
        /// empty body.
        /// </summary>
        public ConcurrentQueue<(int Status, string Body)> Responses { get; } = new();
        public ConcurrentQueue<string> Requests { get; } = new();
        public string Url { get; }

        public ScriptedServer()
        {
            // Port 0 makes the OS choose a free port; the probe is stopped so HttpListener can
            // bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // The loop runs in the background for the server's life and ends when closing the
            // listener makes GetContextAsync throw.
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await _listener.GetContextAsync(); } catch { return; }
                    Requests.Enqueue($"{context.Request.HttpMethod} {context.Request.Url!.AbsolutePath}");
                    var (status, body) = Responses.TryDequeue(out var next) ? next : (500, "");
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
            });
        }

        /// <summary>
        /// Closing stops IsListening and fails the pending GetContextAsync, which ends the
        /// background loop.
        /// </summary>
        public void Dispose() => _listener.Close();
    }

    [Fact]
    public async Task JsonTextSerializerRoundTripsPascalCaseAndReadsAnyCase()
    {
        var serializer = new JsonTextSerializer(false, true);
        var item = new Item { Id = 5, Name = "x", Values = [1, 2] };
        var bytes = serializer.SerializeToByteArray(item);
        // Output keeps the PascalCase property names, in declaration order, with no whitespace.
        Assert.Equal("{\"Id\":5,\"Name\":\"x\",\"Values\":[1,2]}", Encoding.UTF8.GetString(bytes));
        Assert.Equal("x", serializer.DeserializeFromByteArray<Item>(bytes).Name);

        using var stream = new MemoryStream();
        await serializer.SerializeAsync(stream, (object)item, typeof(Item));
        // Rewound so the read starts at the first byte written.
        stream.Position = 0;
        Assert.Equal(new[] { 1, 2 }, (await serializer.DeserializeAsync<Item>(stream)).Values);

        var lower = Encoding.UTF8.GetBytes("xx{\"id\":7,\"name\":\"y\"}");
        // Offset 2 and count length minus 2 skip the xx prefix; the lower-case keys still bind, so
        // reading ignores name case.
        Assert.Equal(7, serializer.DeserializeFromByteArray<Item>(lower, 2, lower.Length - 2).Id);
        Assert.Equal("abc", serializer.DeserializeFromStream<string>(new MemoryStream(Encoding.UTF8.GetBytes("\"abc\""))));
        Assert.Equal("application/json", serializer.MimeType);
    }

    [Fact]
    public async Task HttpRetriesMapsStatusCodes()
    {
        using var server = new ScriptedServer();
        var repository = new ItemRepository(server.Url);

        server.Responses.Enqueue((404, ""));
        // A 404 on a read returns null instead of throwing.
        Assert.Null(await repository.GetAsync(1));

        server.Responses.Enqueue((400, "bad"));
        var ex = await Assert.ThrowsAsync<HttpRetries.HttpInvalidRequestException>(() => repository.GetAsync(2));
        Assert.Equal(HttpStatusCode.BadRequest, ex.StatusCode);

        // The 503 is repeated and the 200 that follows is read, so the log shows GET /items/3
        // twice.
        server.Responses.Enqueue((503, ""));
        server.Responses.Enqueue((200, "{\"id\":3,\"name\":\"x\"}"));
        Assert.Equal("x", (await repository.GetAsync(3))!.Name);

        // The queue is empty, so both attempts get 500 and the exception carries that status.
        ex = await Assert.ThrowsAsync<HttpRetries.HttpInvalidRequestException>(() => repository.GetAsync(4));
        Assert.Equal(HttpStatusCode.InternalServerError, ex.StatusCode);

        server.Responses.Enqueue((404, ""));
        // Unlike a read, a delete that gets 404 throws.
        ex = await Assert.ThrowsAsync<HttpRetries.HttpInvalidRequestException>(() => repository.DeleteAsync(5));
        Assert.Equal(HttpStatusCode.NotFound, ex.StatusCode);

        server.Responses.Enqueue((404, ""));
        Assert.False(await repository.ExistsAsync(6));

        // Validation fails locally: no POST appears in the log below.
        await Assert.ThrowsAsync<ValidationException>(() => repository.AddAsync(new Item { Id = 7 }));

        Assert.Equal(new[] { "GET /items/1", "GET /items/2", "GET /items/3", "GET /items/3", "GET /items/4", "GET /items/4",
            "DELETE /items/5", "GET /items/6" }, server.Requests);
    }

    [Fact]
    public async Task ClientErrorOnRetryMapsToInvalidRequest()
    {
        using var server = new ScriptedServer();
        var repository = new ItemRepository(server.Url);

        // After a repeated 503, the 401 or 409 on the second attempt is thrown with its own
        // status.
        server.Responses.Enqueue((503, ""));
        server.Responses.Enqueue((401, ""));
        var ex = await Assert.ThrowsAsync<HttpRetries.HttpInvalidRequestException>(() => repository.GetAsync(1));
        Assert.Equal(HttpStatusCode.Unauthorized, ex.StatusCode);

        server.Responses.Enqueue((503, ""));
        server.Responses.Enqueue((409, ""));
        ex = await Assert.ThrowsAsync<HttpRetries.HttpInvalidRequestException>(() => repository.DeleteAsync(2));
        Assert.Equal(HttpStatusCode.Conflict, ex.StatusCode);
    }
}

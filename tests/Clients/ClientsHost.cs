/*
 * Supplies the pieces the client tests assemble: a loopback HTTP server that replies from a table
 * and records each request, a core context with fixed values, in-memory JSON preferences and a log
 * sink. It also provides a builder for the service container with the config, HTTP, reactive and
 * API client registrations. A test points the config API at ApiServer.Url through Build, then
 * publishes Config(url), which sends every API client to the same server. The server's Requests
 * then show what each client sent.
 */
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TalsaTix.Core.Serialization.JsonText;
using ValroLio.Authentication.Api.Client.Extensions;
using ValroLio.Clients.Extensions;
using ValroLio.Config.Api.Client.Extensions;
using ValroLio.Config.Configuration;
using ValroLio.Config.Constants;
using ValroLio.Config.Extensions;
using ValroLio.Config.Models;
using ValroLio.Core.Configuration;
using ValroLio.Logging.Api.Client.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Reactive.Extensions;
using ValroLio.VehicleInspection.Api.Client.Extensions;

namespace Tests.Clients;

/// <summary>HttpListener on 127.0.0.1 answering "VERB /path" from a table (404 otherwise) and recording each request.</summary>
public sealed class ApiServer : IDisposable
{
    /// <summary>
    /// Line is VERB plus the absolute path, so a query string never takes part in matching.
    /// </summary>
    public record Request(string Line, NameValueCollection Headers, string Body);

    private readonly HttpListener _listener = new();
    /// <summary>
    /// Read by the listener loop on another thread while tests add replies, hence a concurrent map.
    /// The value is a status code and a body.
    /// </summary>
    private readonly ConcurrentDictionary<string, (int, string)> _replies = new();
    public ConcurrentQueue<Request> Requests { get; } = new();
    public string Url { get; }
    /// <summary>
    /// A snapshot in arrival order, for comparing with expected request lists.
    /// </summary>
    public string[] Lines => Requests.Select(r => r.Line).ToArray();

    public ApiServer()
    {
        // Binding port 0 makes the OS pick a free loopback port. The probe is then stopped so
        // HttpListener can claim the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(async () =>
        {
            // Handles one request at a time until Dispose closes the listener.
            while (_listener.IsListening)
            {
                HttpListenerContext c;
                // GetContextAsync throws once the listener is closed, which ends the loop quietly.
                try { c = await _listener.GetContextAsync(); } catch { return; }
                var line = $"{c.Request.HttpMethod} {c.Request.Url!.AbsolutePath}";
                // The whole body is read and stored before replying, so a test can check it after
                // the call returns.
                Requests.Enqueue(new(line, c.Request.Headers, await new StreamReader(c.Request.InputStream).ReadToEndAsync()));
                // An unknown line gets 404 with an empty body.
                var (status, body) = _replies.TryGetValue(line, out var r) ? r : (404, "");
                c.Response.StatusCode = status;
                await c.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
                c.Response.Close();
            }
        });
    }

    /// <summary>
    /// Overwrites any reply for the same line, which tests use to change an answer mid-test.
    /// Returns the server for chaining.
    /// </summary>
    public ApiServer Reply(string line, string json, int status = 200) { _replies[line] = (status, json); return this; }

    public void Dispose() => _listener.Close();
}

/// <summary>
/// Always reports connected, counts as authenticated whenever UserToken is set, and ignores update
/// messages, so its values stay as the test set them.
/// </summary>
public sealed class TestCoreContext : ICoreContext
{
    public string DataCentre { get; set; }
    public string Environment { get; set; }
    public bool IsConnected => true;
    public bool IsAuthenticated => UserToken != null;
    public string UserToken { get; set; }
    public Task UpdateCoreContext(CoreContextUpdateMessage e, CancellationToken cancellationToken) => Task.CompletedTask;
}

/// <summary>Preferences kept as JSON in memory, as the mobile core keeps them on the device.</summary>
public sealed class TestPreferences : IGlobalPreferences
{
    /// <summary>
    /// Values are kept as JSON text: the string 7 is stored with its JSON quotes, and
    /// Get&lt;string&gt; turns it back into 7. A missing key gives the default, which is null for
    /// strings.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> _store = new();
    /// <summary>
    /// Removing an absent key does nothing.
    /// </summary>
    public void Clear(string key) => _store.TryRemove(key, out _);
    public T Get<T>(string key) => Get<T>(key, default);
    public T Get<T>(string key, T defaultValue) => _store.TryGetValue(key, out var v) ? JsonSerializer.Deserialize<T>(v) : defaultValue;
    public void Set<T>(string key, T value) => _store[key] = JsonSerializer.Serialize(value);
}

/// <summary>
/// Every level is enabled and scopes are ignored. Each message is stored as the category, a colon
/// and the text, so tests can filter by the logger's category.
/// </summary>
public sealed class LogCapture : ILoggerProvider
{
    public ConcurrentQueue<string> Messages { get; } = new();
    public ILogger CreateLogger(string categoryName) => new Logger(this, categoryName);
    public void Dispose() { }

    private sealed class Logger(LogCapture owner, string category) : ILogger
    {
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel l, EventId id, TState s, Exception? e, Func<TState, Exception?, string> f) =>
            owner.Messages.Enqueue($"{category}: {f(s, e)}");
    }
}

public static class ClientsHost
{
    /// <summary>The parts' registrations in the order the app (and the menu and logging modules) call them.</summary>
    public static ServiceProvider Build(string configApiUrl, ICoreContext context, ILoggerProvider log = null)
    {
        var services = new ServiceCollection();
        // Debug is the lowest level kept, and the capture provider is added only when one is
        // passed.
        services.AddLogging(b => { b.SetMinimumLevel(LogLevel.Debug); if (log != null) b.AddProvider(log); });
        services.AddSingleton(context).AddSingleton<IGlobalPreferences, TestPreferences>();
        services.RegisterConfigApiClient().ConfigureVehicleInspectionApiClient();
        services.RegisterHttpClient().RegisterReactive().RegisterConfig();
        services.ConfigureAuthenticationClient().ConfigureLoggingApiClient();
        // ApplicationName is what the clients send as X-Forwarded-Service, as the
        // vehicle-inspection test checks.
        services.AddOptions().Configure<AppOptions>(o =>
        {
            o.ApplicationName = "Vehicle Check";
            o.HomePage = "DashboardPage";
            o.ApiConfig = new ApiConfig
            {
                ApiIdentifier = "Sollazo.VehicleInspection",
                RetryStrategy = ConfigConstants.DefaultRetryStrategy,
                Serializer = new JsonTextSerializer(false, true),
                Timeout = TimeSpan.FromSeconds(20)
            };
        });
        // Only the config API URL is fixed here; the other services get theirs from a config
        // update.
        services.Configure<ConfigManagerOptions>(o => o.ServiceUrl = configApiUrl);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Environment PROD with the authentication, logging and vehicle-inspection services all at one
    /// URL, so a single ApiServer answers all of them.
    /// </summary>
    public static CurrentConfig Config(string url) => new()
    {
        Environment = "PROD",
        AzureConfig = new AzureConfig { Tenant = "tenant" },
        Services = new[] { "AuthenticationApi", "LoggingApi", "VehicleInspectionApi" }
            .Select(n => new ServiceDefinitions { Name = n, Url = url }).ToList()
    };
}

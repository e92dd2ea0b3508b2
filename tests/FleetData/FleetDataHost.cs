/*
 * Runs the fleet data layer in process against a local HTTP server. FleetApi binds an HttpListener
 * to a free loopback port and answers each request with a JSON envelope: status 200 with the reply
 * registered for the path's last segment, or 404 with null data; it also counts hits and keeps the
 * last body per route. FleetDataHost seeds five routes, registers in-memory settings, a Base64
 * text provider and a platform object whose Akavache store is a file in a temp folder, then
 * resolves the client, cache manager, user settings and data controller from Mvx. SignInAsync must
 * follow construction, and Dispose closes the server before the store.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Text;
using Akavache;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TalsaTix.Fleet.Data;
using TalsaTix.Fleet.Data.Cache;
using TalsaTix.Fleet.Data.Interfaces;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Utilities.Platform.DataSecurity;
using TalsaTix.Fleet.Utilities.Platform.Files;
using TalsaTix.Fleet.Utilities.Platform.Settings;
using TalsaTix.Fleet.Utilities.Platform.System;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using Xunit;

namespace Tests.FleetData;

/// <summary>
/// Mvx registrations and the Akavache BlobCache properties are process-wide, so two hosts running
/// at once would replace each other's services.
/// </summary>
[CollectionDefinition("FleetData", DisableParallelization = true)]
public class FleetDataCollection { }

/// <summary>The fleet web API on 127.0.0.1: a route table (last path segment → reply from the posted body) answering in the response envelope.</summary>
public sealed class FleetApi : IDisposable
{
    private readonly HttpListener _listener = new();
    /// <summary>
    /// Keyed by the last path segment only, so routes under different prefixes with the same final
    /// segment share one entry.
    /// </summary>
    public ConcurrentDictionary<string, Func<JObject, object>> Routes { get; } = new();
    /// <summary>
    /// Unregistered routes are counted too, which lets a test see a call that got a 404.
    /// </summary>
    public ConcurrentDictionary<string, int> Hits { get; } = new();
    /// <summary>
    /// Holds only the most recent body per route; an earlier request's body is overwritten.
    /// </summary>
    public ConcurrentDictionary<string, JObject> Bodies { get; } = new();
    public string Url { get; }

    public FleetApi()
    {
        // Port 0 makes the OS pick a free port; the probe is stopped so the HttpListener can bind
        // that same port next.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _listener.Prefixes.Add(Url);
        _listener.Start();
        // Serve runs on the thread pool for the server's lifetime; the returned task is not
        // awaited.
        _ = Task.Run(Serve);
    }

    /// <summary>
    /// Registering a route again replaces its reply; returning this lets the constructor chain the
    /// seeds.
    /// </summary>
    public FleetApi On(string route, Func<JObject, object> reply) { Routes[route] = reply; return this; }
    /// <summary>
    /// A fixed reply that ignores the posted body.
    /// </summary>
    public FleetApi On(string route, object data) => On(route, _ => data);
    public int HitsOf(string route) => Hits.GetValueOrDefault(route);

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync throws once Dispose closes the listener, and the catch ends the loop
            // instead of faulting the task.
            try { context = await _listener.GetContextAsync(); } catch { return; }
            // For example "/fleet/login-async/" trims to "/fleet/login-async" and yields
            // "login-async"; the query string is not part of AbsolutePath.
            var route = context.Request.Url!.AbsolutePath.TrimEnd('/').Split('/').Last();
            var body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
            // Empty bodies and bodies not starting with a brace, such as a JSON array, become an
            // empty JObject.
            var json = body.StartsWith('{') ? JObject.Parse(body) : new JObject();
            Bodies[route] = json;
            Hits.AddOrUpdate(route, 1, (_, n) => n + 1);
            // The reply runs on this request's body, so a route can answer differently per call.
            var envelope = Routes.TryGetValue(route, out var reply)
                ? new { HttpStatusCode = 200, ResponseData = reply(json) }
                : new { HttpStatusCode = 404, ResponseData = (object)null };
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(envelope));
            context.Response.ContentType = "application/json";
            await context.Response.OutputStream.WriteAsync(bytes);
            // Closing the response sends it to the client and frees the context.
            context.Response.Close();
        }
    }

    /// <summary>
    /// Stops the listener, which makes the pending GetContextAsync throw and Serve return.
    /// </summary>
    public void Dispose() => _listener.Close();
}

/// <summary>Joins 007 as the app's composition root would (Mvx registrations, CacheManager, the 009 client, UserSettings), with the platform
/// services played by small in-memory ones; the Akavache store is a file in a temp folder. Signs in to org 42.</summary>
public sealed class FleetDataHost : IDisposable
{
    private sealed class MemorySettings : ISettings
    {
        private readonly ConcurrentDictionary<string, object> _values = new();
        /// <summary>
        /// A stored value of another type than T makes the cast throw InvalidCastException; values
        /// live only in this instance.
        /// </summary>
        public T GetValueOrDefault<T>(string key, T defaultValue = default) => _values.TryGetValue(key, out var v) ? (T)v : defaultValue;
        public bool AddOrUpdateValue<T>(string key, T value) { _values[key] = value; return true; }
    }

    private sealed class Base64Security : IDataSecurityProvider
    {
        /// <summary>
        /// Plain Base64 of the UTF-8 bytes, reversed exactly by DecryptText; null is treated as an
        /// empty string.
        /// </summary>
        public string EncryptText(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        public string DecryptText(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text ?? ""));
    }

    /// <summary>
    /// One instance is registered for both interfaces. FetchBlobCache opens a new
    /// PersistentBlobCache on cache.db in the host's folder on each call and keeps the latest in
    /// Store so Dispose can close it.
    /// </summary>
    private sealed class Platform(string folder) : ISystemConfiguration, IFileHelper
    {
        public IBlobCache Store { get; private set; }
        public bool HasNetworkConnection() => true;
        public IBlobCache FetchBlobCache() => Store = new PersistentBlobCache(Path.Combine(folder, "cache.db"));
    }

    private sealed class ClosedStore : IBlobCache
    {
        /// <summary>
        /// Every member throws ObjectDisposedException when called, before any observable is
        /// returned.
        /// </summary>
        private static IObservable<T> Closed<T>() => throw new ObjectDisposedException("store");
        public IObservable<System.Reactive.Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null) => Closed<System.Reactive.Unit>();
        public IObservable<byte[]> Get(string key) => Closed<byte[]>();
        public IObservable<DateTimeOffset?> GetCreatedAt(string key) => Closed<DateTimeOffset?>();
        public IObservable<IEnumerable<string>> GetAllKeys() => Closed<IEnumerable<string>>();
        public IObservable<System.Reactive.Unit> Invalidate(string key) => Closed<System.Reactive.Unit>();
        public IObservable<System.Reactive.Unit> InvalidateAll() => Closed<System.Reactive.Unit>();
        public IObservable<System.Reactive.Unit> Vacuum() => Closed<System.Reactive.Unit>();
        public void Dispose() { }
    }

    /// <summary>
    /// Each host gets its own folder, removed in Dispose.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("fleetdata-").FullName;
    private readonly Platform _platform;
    public FleetApi Server { get; } = new();
    public ITalsaTixFleetMobileApiClient Api { get; }
    public ICacheManager Cache { get; }
    public IUserSettings Settings { get; }
    public IDataController Data { get; }

    public FleetDataHost()
    {
        // The server list points FleetMobileApi at Server.Url + "fleet", so client calls land on
        // paths like /fleet/login-async and match by their last segment. Orgs 42 and 43 are
        // offered, and both sites belong to org 42.
        Server.On("get-server-environments-async", new[] { new { Name = "uk", FriendlyName = "UK", EnvironmentName = "UK", PlatformType = 2, URI = new Dictionary<string, string> { ["FleetMobileApi"] = Server.Url + "fleet" } } })
            .On("login-async", new { Session = new { Status = "Success", UserName = "drv@fleet", SessionToken = "tok-1", AccountId = 7 }, SystemUser = new { Id = 5 }, SystemUserType = 3 })
            .On("get-organisation-collection-by-userid-async", new[] { new { Id = 42, Name = "Fleet Co", EnvironmentName = "UK", PlatformType = 2 }, new { Id = 43, Name = "Other Co", EnvironmentName = "UK", PlatformType = 2 } })
            .On("reload-org-specific-session-parameters-async", new { SystemUserType = 3, OrganisationDetail = new { Id = 42, Features = new Dictionary<string, string> { ["HasUSARulesetInUse"] = "true" } } })
            .On("get-site-collection-by-orgid-async", new[] { new { Id = 1, OrgId = 42, Name = "Depot" }, new { Id = 2, OrgId = 42, Name = "Branch" } });
        _platform = new Platform(_folder);
        // The in-memory Akavache cache is static, so entries left by an earlier host are cleared
        // first.
        BlobCache.InMemory.InvalidateAll().Wait();
        Mvx.RegisterSingleton<ISettings>(new MemorySettings());
        Mvx.RegisterSingleton<IDataSecurityProvider>(new Base64Security());
        Mvx.RegisterSingleton<ISystemConfiguration>(_platform);
        Mvx.RegisterSingleton<IFileHelper>(_platform);
        Mvx.RegisterSingleton<ICacheManager>(new CacheManager());
        // The base URL loses its trailing slash before going to the client options.
        Mvx.RegisterSingleton<ITalsaTixFleetMobileApiClient>(new TalsaTixFleetMobileApiClient(new HttpClientOptions(Server.Url.TrimEnd('/'))));
        // Lazy registrations are built on first Resolve, after the singletons above exist.
        Mvx.LazyConstructAndRegisterSingleton<IUserSettings, UserSettings>();
        Mvx.LazyConstructAndRegisterSingleton<IDataController, DataController>();
        (Api, Cache, Settings, Data) = (Mvx.Resolve<ITalsaTixFleetMobileApiClient>(), Mvx.Resolve<ICacheManager>(), Mvx.Resolve<IUserSettings>(), Mvx.Resolve<IDataController>());
    }

    /// <summary>Picks the server from the list the controller fetched, signs in and selects org 42 (as LoginViewModel and SelectionsViewModel do).</summary>
    public async Task SignInAsync(bool selectOrg = true)
    {
        // The seeded list has one server, so index 0 is the UK entry.
        var servers = await Data.GetServerEnvironmentCollection(false);
        await Api.UpdateCurrentServerInstanceAsync(servers[0]);
        Assert.True((await Api.LoginAsync("drv@fleet", "secret", true, 42)).IsSuccessful);
        // With selectOrg false the host stays signed in with no organisation saved.
        if (!selectOrg) return;
        // First throws if org 42 is not in the fetched list.
        await Data.SaveOrgSelection((await Data.GetOrganisationsForUser()).First(o => o.Id == 42));
        await Data.GetSystemUserOrgSessionAsync();
    }

    public static async Task WaitUntil(Func<Task<bool>> condition)
    {
        // The condition is checked before any delay; while it is false the loop asserts the
        // five-second deadline and then waits 20 ms.
        for (var end = DateTime.UtcNow.AddSeconds(5); !await condition(); await Task.Delay(20))
            Assert.True(DateTime.UtcNow < end, "condition not reached in 5 s");
    }

    public void Dispose()
    {
        // Stopping the server first makes later client calls fail instead of being answered.
        Server.Dispose();
        // The controller's background refreshes (the event list one reschedules itself) stop on the first failing store operation.
        BlobCache.LocalMachine = new ClosedStore();
        // Gives running background refreshes 100 ms to reach the closed store and stop.
        Thread.Sleep(100);
        // Store is null when nothing ever called FetchBlobCache.
        _platform.Store?.Dispose();
        Directory.Delete(_folder, true);
    }
}

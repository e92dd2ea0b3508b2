// Stands in for the fleet mobile web API: every route of FleetWebApiRoutes (the server list among them) on one host,
// answered in TalsaTixHttpMobileResponse envelopes (gzip when the caller accepts it) from the store seeded by seed.json.
using System.IO.Compression;
using System.Reflection;
using System.Text;
using FleetApi;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5090");
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
var store = new Store(builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
var handlers = Handlers.Build(store);
var app = builder.Build();

// Reachable without a session: the server list, sign-in and sign-out, forgot password, image files and the utility calls.
var open = new[]
{
    FleetWebApiRoutes.SessionRoutes.SessionLoginRoute, FleetWebApiRoutes.SessionRoutes.SessionRefreshRoute,
    FleetWebApiRoutes.SessionRoutes.SessionLogoutRoute, FleetWebApiRoutes.SessionRoutes.SendForgotPasswordEmailRoute,
    FleetWebApiRoutes.AssetRoutes.GetAssetImageUrlByIdAsyncRoute, FleetWebApiRoutes.DriverRoutes.GetDriverImageUrlByIdAsyncRoute,
}.Select(r => r.Uri).ToHashSet();

static IEnumerable<WebRouteDefinition> RoutesOf(Type t) =>
    t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(WebRouteDefinition))
        .Select(f => (WebRouteDefinition)f.GetValue(null)).Concat(t.GetNestedTypes().SelectMany(RoutesOf));

foreach (var route in RoutesOf(typeof(FleetWebApiRoutes)).DistinctBy(r => (r.Uri, r.HttpMethod)))
{
    var isOpen = open.Contains(route.Uri) || route.Uri.StartsWith(FleetWebApiRoutes.ExternalRoutes.ControllerName + "/")
                 || route.Uri.StartsWith(FleetWebApiRoutes.UtilityRoutes.ControllerName + "/");
    app.MapMethods("/" + route.Uri, [route.HttpMethod.ToString().ToUpperInvariant()], ctx => Serve(ctx, route, isOpen));
}
// Event video clips and photos at the path of their relative link (the app fetches such a link from its server, named by its address).
app.MapGet("/{**clip}", async ctx =>
{
    object clip;
    lock (store.Gate) clip = Handlers.Clip(ctx.Request.Path.Value?.TrimStart('/'));
    if (clip is not Raw raw)
    {
        ctx.Response.StatusCode = 404;
        return;
    }
    ctx.Response.ContentType = raw.ContentType;
    await ctx.Response.Body.WriteAsync(raw.Data);
});
app.Run();

async Task Serve(HttpContext ctx, WebRouteDefinition route, bool isOpen)
{
    var req = ctx.Request;
    object result;
    try
    {
        var body = Store.Parse(await new StreamReader(req.Body).ReadToEndAsync());
        var auth = req.Headers.Authorization.ToString();
        var call = new Call(store, req, body, auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : null);
        lock (store.Gate)
            result = call.Session == null && !isOpen ? Reply.Unauthorized
                : handlers.TryGetValue(route.Uri, out var handle) ? handle(call) : null;
    }
    catch (Exception e)
    {
        result = new Reply(null, 500, "Server error: " + e.Message);
    }
    if (result is Raw raw)
    {
        ctx.Response.ContentType = raw.ContentType;
        await ctx.Response.Body.WriteAsync(raw.Data);
        return;
    }
    var reply = result as Reply ?? new Reply(result);
    var envelope = new TalsaTixHttpMobileResponse<object>(reply.Data, reply.Status)
    {
        CorrelationId = long.TryParse(req.Headers["x-talsatix-fleet-cid"], out var cid) ? cid : 0,
        HttpPathName = req.Path,
        TalsaTixStatusCode = reply.Status == 200 ? 0 : 1,
        TalsaTixStatusMessage = reply.Message,
        ExceptionMessage = reply.Status == 200 ? null : reply.Message,
        SessionToken = reply.Token,
        ExecutionTime = "1ms",
    };
    var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(envelope, TalsaTixJsonSettings.GetSerializerSettings()));
    if (req.Headers.AcceptEncoding.ToString().Contains("gzip", StringComparison.OrdinalIgnoreCase))
    {
        using var ms = new MemoryStream();
        using (var gz = new GZipStream(ms, CompressionLevel.Fastest, true)) gz.Write(bytes);
        bytes = ms.ToArray();
        ctx.Response.Headers.ContentEncoding = "gzip";
    }
    ctx.Response.StatusCode = reply.Status;
    ctx.Response.ContentType = "application/json; charset=utf-8";
    await ctx.Response.Body.WriteAsync(bytes);
}

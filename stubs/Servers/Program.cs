// Stands in for the servers the vehicle inspection app calls: the config API, the authentication API, the language
// API and the S3 bucket log files go to (the vehicle inspection and logging APIs are in their own files), on one host.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.StaticFiles;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Config.Api.Shared.Dto;
using Servers;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"])) builder.WebHost.UseUrls("http://127.0.0.1:5080");
builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
builder.Services.ConfigureHttpJsonOptions(o =>
{
    o.SerializerOptions.PropertyNamingPolicy = null;
    o.SerializerOptions.PropertyNameCaseInsensitive = true;
});
var store = new Store(builder.Configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "Servers.seed.json"));
var app = builder.Build();
var data = store.Data;

static string BaseUrl(HttpRequest r) => $"{r.Scheme}://{r.Host}/";

// Config API: every service type is handed out as a URL on this server.
var config = app.MapGroup("config-settings");
config.MapGet("available-environments", () => data.Environments);
config.MapGet("available-datacenters", () => data.DataCentres);
config.MapGet("sollazo-services", () => new SollazoServicesCollection());
config.MapGet("sollazo-services/{environmentName}", (string environmentName, HttpRequest r) =>
    data.Environments.Contains(environmentName, StringComparer.OrdinalIgnoreCase)
        ? Results.Ok(new SollazoAppConfigurations { AzureB2CConfig = data.AzureB2CConfig, Services = store.ServicesFor(BaseUrl(r)) })
        : Results.NotFound());
config.MapGet("internal-services", (HttpRequest r) =>
    new InternalServiceCollection { DataCentres = data.DataCentres.ToDictionary(d => d, _ => store.ServicesFor(BaseUrl(r))) });
config.MapGet("internal-services/{dataCentre}", (string dataCentre, HttpRequest r) =>
    data.DataCentres.Contains(dataCentre, StringComparer.OrdinalIgnoreCase) ? Results.Ok(store.ServicesFor(BaseUrl(r))) : Results.NotFound());
app.MapGet("terms", () => Results.Text(data.TermsText, "text/plain"));

// Authentication API: the caller is the "accountId" (or "oid"/"sub") claim of the bearer id token.
static string? Caller(HttpRequest r)
{
    var auth = r.Headers.Authorization.ToString();
    var parts = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim().Split('.') : [];
    if (parts.Length < 2) return null;
    try
    {
        var p = parts[1].Replace('-', '+').Replace('_', '/');
        using var doc = JsonDocument.Parse(Convert.FromBase64String(p.PadRight(p.Length + (4 - p.Length % 4) % 4, '=')));
        foreach (var name in new[] { "accountId", "oid", "sub" })
            if (doc.RootElement.TryGetProperty(name, out var v)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
    }
    catch (Exception) { }
    return null;
}
DriverProfileDto? Profile(long driverId, long orgId) =>
    data.Profiles.FirstOrDefault(p => p.DriverId == driverId && p.OrganisationId == orgId);

app.MapGet("accounts/list", (HttpRequest r) =>
{
    var caller = Caller(r);
    if (caller is null) return Results.Unauthorized();
    var owners = data.Accounts.Where(a => a.IdpAccountId == caller || a.Drivers?.Any(d => d.DriverId.ToString() == caller) == true)
        .Select(a => a.IdpAccountId).ToHashSet();
    return Results.Ok(data.Accounts.Where(a => owners.Contains(a.IdpAccountId)).Select(a =>
    {
        var d = a.Drivers?.FirstOrDefault();
        return a with { DriverProfile = d is null ? null : Profile(d.DriverId, d.OrganisationGroupId) };
    }).ToList());
});
app.MapGet("accounts/driver/{driverId:long}/status", (long driverId) => new DriverEnabledDto
{
    IsDriverEnabled = data.Accounts.Any(a => a.Drivers?.Any(d => d.DriverId == driverId && d.Enabled) == true)
});
app.MapGet("profile/driver/{driverId:long}/organisation/{organisationId:long}", (long driverId, long organisationId) =>
    Profile(driverId, organisationId) is { } p ? Results.Ok(p) : Results.NotFound());

// Language API: master.json lists the languages; a module's set per language code ("PigLatin" is made from en_GB).
app.MapGet("master.json", () => Results.Json(data.Languages));
app.MapGet("{module}/{code}/langset.json", (string module, string code) =>
{
    if (!data.Translations.TryGetValue(module, out var sets)) return Results.NotFound();
    if (sets.TryGetValue(code, out var set)) return Results.Ok(new LanguageSet { LanguageCode = code, Direction = set.Direction, LanguageStrings = set.LanguageStrings });
    if (code != "PigLatin" || !sets.TryGetValue("en_GB", out var en)) return Results.NotFound();
    static string Pig(string w) => w.Length < 2 || !char.IsLetter(w[0]) ? w
        : "aeiouAEIOU".Contains(w[0]) ? w + "way" : w[1..] + char.ToLowerInvariant(w[0]) + "ay";
    return Results.Ok(new LanguageSet
    {
        LanguageCode = code, Direction = en.Direction,
        LanguageStrings = en.LanguageStrings.ToDictionary(k => k.Key, k => string.Join(' ', k.Value.Split(' ').Select(Pig)))
    });
});

// S3 (path style, as AWSSDK.S3 sends to an IP endpoint): PUT stores an object, GET reads it back.
app.MapPut("{bucket}/{**key}", async (string bucket, string key, HttpRequest r) =>
{
    // Objects are stored without checking the request's AWS signature, so any credentials, such as
    // the random ones from securitytoken/credentials, are accepted; S3 itself rejects a request
    // whose signature does not verify.
    if (!store.IsBucket(bucket)) return Results.NotFound();
    using var ms = new MemoryStream();
    await r.Body.CopyToAsync(ms);
    var body = ms.ToArray();
    if (r.Headers["x-amz-content-sha256"].ToString().StartsWith("STREAMING-") || r.Headers.ContentEncoding.ToString().Contains("aws-chunked"))
        body = DecodeAwsChunked(body);
    store.Objects[$"{bucket}/{key}"] = body;
    r.HttpContext.Response.Headers.ETag = $"\"{Convert.ToHexStringLower(MD5.HashData(body))}\"";
    return Results.Ok();
});
app.MapGet("{bucket}/{**key}", (string bucket, string key) =>
    store.Objects.TryGetValue($"{bucket}/{key}", out var body)
        ? Results.File(body, new FileExtensionContentTypeProvider().TryGetContentType(key, out var type) ? type : "application/octet-stream")
        : Results.NotFound());

app.MapVehicleInspectionApi(store);
app.MapLoggingApi(store);
app.Run();

// aws-chunked body: "<hex size>[;chunk-signature=...]\r\n<data>\r\n" repeated, ended by a 0-size chunk and trailers.
static byte[] DecodeAwsChunked(byte[] raw)
{
    var output = new MemoryStream();
    var pos = 0;
    while (pos < raw.Length)
    {
        var eol = raw.AsSpan(pos).IndexOf("\r\n"u8);
        if (eol < 0) break;
        // The chunk signature after ';' is dropped without the per-chunk check that S3 makes on
        // signed streaming uploads.
        var header = Encoding.ASCII.GetString(raw, pos, eol).Split(';')[0].Trim();
        pos += eol + 2;
        var size = Convert.ToInt32(header, 16);
        if (size == 0) break;
        output.Write(raw, pos, size);
        pos += size + 2;
    }
    return output.ToArray();
}

/*
 * Tests the HTTP clients and the config manager against a fresh ApiServer in each test, each
 * through its own container from ClientsHost.Build. Clients receive their service URLs from a
 * published config, so most tests first run ConfigureAsync. They then make a call and check the
 * recorded request line, headers and body, or the log text written by the request logger.
 */
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Authentication.Api.Client;
using ValroLio.Config.Exceptions;
using ValroLio.Config.Interfaces;
using ValroLio.Config.Messages;
using ValroLio.Logging.Api.Client;
using ValroLio.Logging.Api.Shared.Dto;
using ValroLio.Reactive.Interfaces;
using ValroLio.VehicleInspection.Api.Client;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using Xunit;

namespace Tests.Clients;

public class ClientsTests
{
    /// <summary>
    /// Its token and data centre come back as the Authorization and TargetDataCentre headers of
    /// each client request.
    /// </summary>
    private readonly TestCoreContext _context = new() { UserToken = "id-token", DataCentre = "EU" };

    private static async Task ConfigureAsync(ServiceProvider sp, string url)
    {
        // Subscriptions are activated before the config is published. The vehicle-inspection
        // repositories stay null until a config update has reached the client.
        sp.GetRequiredService<ISubscriptionManager>().ActivateSubscriptions(CancellationToken.None);
        await sp.GetRequiredService<IGlobalConfig>().UpdateCurrentConfigAsync(ClientsHost.Config(url), CancellationToken.None);
    }

    /// <summary>
    /// A services body naming a tenant, a client ID and only VehicleInspectionApi, at the given
    /// URL.
    /// </summary>
    private static string SollazoServices(string url) =>
        $$"""{"AzureB2CConfig":{"Tenant":"tenant","ClientId":"cid"},"Services":[{"ServiceType":"VehicleInspectionApi","ServerUrl":"{{url}}"}]}""";

    [Fact]
    public async Task VehicleInspectionClientCallsTheUrlItGotFromAConfigUpdate()
    {
        using var server = new ApiServer().Reply("POST /inspection/postinspection", """{"InspectionId":77,"AssetId":5,"TemplateType":1}""");
        using var sp = ClientsHost.Build(server.Url, _context);
        var client = sp.GetRequiredService<IVehicleInspectionMobileClient>();
        // No config has been published yet, so the client has no repository.
        Assert.Null(client.InspectionRepo);

        await ConfigureAsync(sp, server.Url);
        var result = await client.InspectionRepo.PostInspection(new InspectionResultDto { AssetId = 5, OrganisationId = 9 });

        Assert.Equal((77L, 5L), (result.InspectionId, result.AssetId));
        var request = Assert.Single(server.Requests);
        Assert.Equal("POST /inspection/postinspection", request.Line);
        // The request body carries the DTO fields as JSON.
        Assert.Contains("\"AssetId\":5", request.Body);
        Assert.Contains("\"OrganisationId\":9", request.Body);
        Assert.Equal("Bearer id-token", request.Headers["Authorization"]);
        Assert.Equal("EU", request.Headers["TargetDataCentre"]);
        // The header value is AppOptions.ApplicationName.
        Assert.Equal("Vehicle Check", request.Headers["X-Forwarded-Service"]);

        // A reply added after the client was built still applies, because the server looks up its
        // table on each request.
        server.Reply("GET /full/fullinspectionhistory/orgId/9/assetId/5/inspectionLimit/3", """[{"InspectionId":61,"AssetId":5},{"InspectionId":60,"AssetId":5}]""");
        var history = await client.FullRepo.GetFullInspectionHistoryAsync(9, 5, 3);
        Assert.Equal([61L, 60L], history.Select(i => i.InspectionId));
        Assert.Equal("GET /full/fullinspectionhistory/orgId/9/assetId/5/inspectionLimit/3", server.Lines[^1]);
    }

    [Fact]
    public async Task ConfigManagerChecksAndLoadsTheEnvironmentFromTheConfigApiAndPublishes()
    {
        using var server = new ApiServer();
        server.Reply("GET /config-settings/available-environments", """["UAT","PROD"]""")
            .Reply("GET /config-settings/sollazo-services/PROD", SollazoServices(server.Url));
        using var sp = ClientsHost.Build(server.Url, _context);
        var updates = new List<ConfigUpdatedMessage>();
        // Collects every ConfigUpdatedMessage; disposing the subscription at the end of the test
        // stops the collection.
        using var _ = sp.GetRequiredService<IMediator>().GetEventStream<ConfigUpdatedMessage>().Subscribe(updates.Add);
        var manager = sp.GetRequiredService<IConfigManager>();

        Assert.True(await manager.CheckCurrentEnvironmentAsync(true));
        // Checking only confirms the environment and publishes nothing.
        Assert.Empty(updates);
        Assert.True(await manager.LoadCurrentEnvironmentAsync(true));

        // Loading publishes exactly one message, marked Configured.
        Assert.True(Assert.Single(updates).Configured);
        Assert.True(manager.ServiceTryGet("VehicleInspectionApi", out var url));
        Assert.Equal(server.Url, url);
        Assert.Equal(["GET /config-settings/available-environments", "GET /config-settings/sollazo-services/PROD"], server.Lines);
        // Fresh and valid now: a second check asks nothing.
        Assert.True(await manager.CheckCurrentEnvironmentAsync(true));
        Assert.Equal(2, server.Requests.Count);
    }

    [Fact]
    public async Task ConfigManagerFallsBackToProdAndReportsMissingOrUnreachableConfig()
    {
        using var server = new ApiServer().Reply("GET /config-settings/available-environments", """["PROD"]""");
        using var sp = ClientsHost.Build(server.Url, _context);
        var manager = sp.GetRequiredService<IConfigManager>();

        // Offline with nothing loaded yet, the check cannot reach the config API and throws.
        await Assert.ThrowsAsync<ConfigApiUnavailableException>(() => manager.CheckCurrentEnvironmentAsync(isOnline: false));

        // DEV is not among the available environments, so the next check falls back to PROD.
        await manager.ChangeEnvironmentAsync("DEV");
        Assert.True(await manager.CheckCurrentEnvironmentAsync(true));
        Assert.Equal("PROD", manager.Environment);

        // No services for PROD (404 gives null): nothing is stored and the config stays invalid.
        Assert.False(await manager.LoadCurrentEnvironmentAsync(true));

        // PROD is no longer available and nothing valid is stored, so the check throws
        // ConfigInvalidException.
        server.Reply("GET /config-settings/available-environments", """["UAT"]""");
        await Assert.ThrowsAsync<ConfigInvalidException>(() => manager.CheckCurrentEnvironmentAsync(true));
    }

    [Fact]
    public async Task AuthenticationAndLoggingClientsCallTheirRoutes()
    {
        using var server = new ApiServer()
            .Reply("GET /accounts/driver/42/status", """{"IsDriverEnabled":true}""")
            .Reply("POST /salesforce/case", "\"case-1\"")
            .Reply("POST /applogs/log", "");
        using var sp = ClientsHost.Build(server.Url, _context);
        await ConfigureAsync(sp, server.Url);
        var auth = sp.GetRequiredService<IAuthenticationApiClient>();
        var logging = sp.GetRequiredService<ILoggingMobileClient>();

        Assert.True((await auth.AccountRepository.GetDriverEnabled(42)).IsDriverEnabled);
        Assert.Equal("case-1", await logging.SalesForce.CreateCaseAsync(new CaseDto { Subject = "Broken", SuppliedEmail = "a@b.c" }));
        await logging.AppLogsRepository.LogAsync("{\"@m\":\"x\"}");

        var requests = server.Requests.ToArray();
        Assert.Equal(["GET /accounts/driver/42/status", "POST /salesforce/case", "POST /applogs/log"], server.Lines);
        // The status GET sends no body.
        Assert.Equal("", requests[0].Body);
        Assert.Contains("\"Subject\":\"Broken\"", requests[1].Body);
        // A batch handed over as text goes out as one JSON string.
        Assert.Equal("\"{\\u0022@m\\u0022:\\u0022x\\u0022}\"", requests[2].Body);
    }

    /// <summary>
    /// Request logging depends on the data centre: UAT expects it and EU does not.
    /// </summary>
    [Theory]
    [InlineData("UAT", true)]
    [InlineData("EU", false)]
    public async Task RequestLoggerWritesMaskedCallsOnlyForTestDataCentres(string dataCentre, bool logged)
    {
        using var server = new ApiServer().Reply("POST /media/postmedia", """{"S3key":"k1"}""");
        var log = new LogCapture();
        using var sp = ClientsHost.Build(server.Url, new TestCoreContext { UserToken = "secret-token", DataCentre = dataCentre }, log);
        await ConfigureAsync(sp, server.Url);

        var media = new MediaBaseDto { FileName = "a.jpg", MediaFile = [1, 2, 3] };
        Assert.Equal("k1", (await sp.GetRequiredService<IVehicleInspectionMobileClient>().MediaRepo.PostMedia(media)).S3key);

        // The media bytes go out as an encoded string, not as a JSON array of numbers.
        Assert.Contains("\"MediaFile\":\"AQID\"", Assert.Single(server.Requests).Body);
        // Only request lines from the request logger's category are kept.
        var text = string.Join("\n", log.Messages.Where(m => m.StartsWith("ValroLio.Clients.Handlers.RequestLoggerHandler") && m.Contains("REQUEST:")));
        Assert.Equal(logged, text.Contains("POST " + server.Url + "media/postmedia"));
        Assert.Equal(logged, text.Contains("\"MediaFile\":\"** content filtered **\""));
        // When logging happens, the URL is written, but the media content and the Authorization
        // header are masked.
        Assert.Equal(logged, text.Contains("HEADER: Authorization: ** content filtered **"));
        // The token is checked to be absent in both cases.
        Assert.DoesNotContain("secret-token", text);
    }
}

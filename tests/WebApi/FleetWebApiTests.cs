/*
 * Checks the fleet mobile API client end to end against a local FleetServer. Most tests sign in
 * through SignInAsync: it queues replies for the server list and for login, reads the environment
 * list, selects the one server whose API address points back at FleetServer, and logs in, so later
 * calls go to fleet/api routes on that server. Each test then queues a reply with Reply or
 * ReplyRaw, makes a client call, and reads the captured request back with Last to check its
 * method, headers, JSON body or query. It also checks the client's parsed result or the exception
 * thrown. Other tests need no sign-in: they cover the environment taken from the list address, the
 * server collection built from a list DTO, and route template filling.
 */
using Newtonsoft.Json.Linq;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.ExternalServices;
using TalsaTix.Mobile.Core.WebApi.Shared.Http;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips;
using TalsaTix.Mobile.Core.WebApi.Shared.Status;
using TalsaTix.Mobile.Fleet.WebApi.Client;
using TalsaTix.Mobile.Fleet.WebApi.Client.Models.Devices;
using Xunit;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace Tests.WebApi;

public class FleetWebApiTests
{
    /// <summary>
    /// Fetched from the client's base address itself, with no fleet prefix.
    /// </summary>
    private const string ServerList = "api/external-services/get-server-environments-async";
    /// <summary>
    /// Login goes through the selected server's API address, which the list reply sets to
    /// FleetServer's URL plus fleet, hence the prefix.
    /// </summary>
    private const string Login = "fleet/api/sessions/login-async";

    /// <summary>Fetches the server list from the configured address, picks the UK server and signs in to org 42.</summary>
    private static async Task<ITalsaTixFleetMobileApiClient> SignInAsync(FleetServer server)
    {
        // Three environments, but only the first is expected back, with its Name upper-cased; the
        // second has an INT address on localhost and the third has no FleetMobileApi address.
        server.Reply(ServerList, new object[]
        {
            new { Name = "uk#light", FriendlyName = "TalsaTix Now", EnvironmentName = "UK", PlatformType = 2, URI = new Dictionary<string, string> { ["FleetMobileApi"] = server.Url + "fleet" } },
            new { Name = "dev", FriendlyName = "localhost dev", EnvironmentName = "INT", PlatformType = 2, URI = new Dictionary<string, string> { ["FleetMobileApi"] = "http://localhost:1" } },
            new { Name = "old", FriendlyName = "no api", EnvironmentName = "UK", PlatformType = 2, URI = new Dictionary<string, string>() }
        });
        // Login reply carrying token tok-1, account 7 and the user name that later requests carry
        // in their headers.
        server.Reply(Login, new { Session = new { Status = "Success", UserName = "drv@fleet", SessionToken = "tok-1", AccountId = 7 }, SystemUser = new { Id = 5, MeasurementType = 6 }, SystemUserType = 3 });

        // The client starts with FleetServer as its base address, trailing slash removed.
        ITalsaTixFleetMobileApiClient api = new TalsaTixFleetMobileApiClient(new HttpClientOptions(server.Url.TrimEnd('/')));
        var servers = await api.GetServerEnvironmentCollectionAsync();
        Assert.Equal("UK#LIGHT", Assert.Single(servers).Name);
        // Selecting this server makes later calls use its FleetMobileApi address.
        await api.UpdateCurrentServerInstanceAsync(servers[0]);
        // Org 42 given here is sent again in later request bodies and in the orgid header.
        var session = await api.LoginAsync("Drv@Fleet", "secret", true, 42);
        Assert.True(session.IsSuccessful);
        return api;
    }

    [Fact]
    public async Task ServerListAndLoginKeepTheSessionForLaterCalls()
    {
        using var server = new FleetServer();
        var api = await SignInAsync(server);

        var list = server.Last(ServerList);
        // The list is fetched by POST and carries the environment header UK.
        Assert.Equal("POST", list.Method);
        Assert.Equal("UK", list.Headers["x-talsatix-fleet-env"]);
        var login = server.Last(Login).Json;
        // The login body keeps the user name as typed and carries the org id and the chosen
        // environment.
        Assert.Equal(("Drv@Fleet", "secret", 42L, "UK"), ((string)login["UserName"], (string)login["Password"], (long)login["OrgId"], (string)login["EnvironmentName"]));
        Assert.Equal(SystemUserType.Admin, api.SessionParameters.SystemUserType);

        // The envelope of a later reply may hand out a new token, which the next call carries.
        server.Reply("fleet/api/groups/get-organisation-collection-by-userid-async", new[] { new { Id = 42, Name = "Fleet Co" } }, token: "tok-2");
        server.Reply("fleet/api/events/get-event-collection-by-orgid-async", new[] { new { Id = "3", Name = "Harsh braking" } });
        Assert.Equal("Fleet Co", Assert.Single(await api.GetOrganisationCollectionByUserIdAsync()).Name);
        Assert.Equal("Harsh braking", Assert.Single(await api.GetEventCollectionByOrgIdAsync()).Name);

        var orgs = server.Last("fleet/api/groups/get-organisation-collection-by-userid-async").Headers;
        // The values come from sign-in: the token, environment UK, platform type 2 from the list
        // entry, account 7, the user name and org 42.
        Assert.Equal(new[] { "Bearer tok-1", "UK", "2", "7", "Drv@Fleet", "42" },
            new[] { "Authorization", "x-talsatix-fleet-env", "x-talsatix-fleet-plat", "x-talsatix-fleet-acc", "x-talsatix-fleet-usn", "x-talsatix-fleet-orgid" }.Select(h => orgs[h]));
        // This header is only checked to be present and non-empty.
        Assert.False(string.IsNullOrEmpty(orgs["x-talsatix-fleet-cid"]));
        Assert.Equal("Bearer tok-2", server.Last("fleet/api/events/get-event-collection-by-orgid-async").Headers["Authorization"]);
    }

    /// <summary>
    /// One route family: Route under fleet/api/, Data the reply payload, Call the client method,
    /// CheckBody a check on the JSON request body (null when the request sends a query string
    /// instead), and CheckResult a check on the result serialized to JSON.
    /// </summary>
    public sealed record Family(string Route, object Data, Func<ITalsaTixFleetMobileApiClient, Task<object>> Call, Action<JObject> CheckBody, Action<JToken> CheckResult);

    /// <summary>
    /// Several entries check a mapping, not an echo. The dashboard call passes EntityType.Vehicle,
    /// but its body is expected to carry Asset. FmVehicleId 9 in the asset reply is expected back
    /// as the string "9". The system users reply only grants the group for id 20, so 4 reads false.
    /// Only the utilities entry has no body check.
    /// </summary>
    private static readonly Dictionary<string, Family> Families = new()
    {
        ["groups"] = new("groups/get-organisation-collection-by-userid-async", new[] { new { Id = 42, ParentId = 1, Name = "Fleet Co" } },
            async a => await a.GetOrganisationCollectionByUserIdAsync(), b => Assert.Equal(42, (long)b["OrgId"]), r => Assert.Equal("Fleet Co", (string)r[0]!["Name"])),
        ["assets"] = new("assets/get-asset-collection-by-orgid-async", new[] { new { Id = 11, Name = "Van 1", FmVehicleId = 9 } },
            async a => await a.GetAssetCollectionByOrgIdAsync(42), b => Assert.Equal(42, (long)b["Id"]), r => Assert.Equal("9", (string)r[0]!["FmVehicleId"])),
        ["drivers"] = new("drivers/get-driver-collection-by-orgid-async", new[] { new { Id = "21", Name = "Ann", FmDriverId = 4 } },
            async a => await a.GetDriverCollectionByOrgIdAsync(42), b => Assert.Equal(42, (long)b["Id"]), r => Assert.Equal("Ann", (string)r[0]!["Name"])),
        ["events"] = new("events/get-event-collection-by-orgid-async", new[] { new { Id = "3", Name = "Speeding", Type = 1 } },
            async a => await a.GetEventCollectionByOrgIdAsync(), b => Assert.Equal(42, (long)b["OrgId"]), r => Assert.Equal((int)EventType.ServerSide, (int)r[0]!["Type"]!)),
        ["positions"] = new("positions/get-latest-position-collection-by-assetids-and-driverids-async", new[] { new { AssetId = "11", HeadingDegrees = 90, MovementStatus = 1 } },
            async a => await a.GetLatestPositionCollectionByAssetAndDriverIdsAsync(new long[] { 11 }, null, false),
            b => Assert.Equal(11, (long)b["AssetIds"]![0]!), r => Assert.Equal((90, (int)MovementStatus.Moving), ((int)r[0]!["HeadingDegrees"]!, (int)r[0]!["MovementStatus"]!))),
        ["trips"] = new("trips/update-trip-parameters-async", "true",
            async a => await a.UpdateTripParametersAsync(new ModelTripUpdate { Id = 77, Notes = "site visit", Classification = new ModelTripClassificationType { Id = "2", Name = "Business" } }),
            b => Assert.Equal((77L, "site visit", 2L), ((long)b["Id"], (string)b["Dto"]!["Notes"], (long)b["Dto"]!["Classification"]!["Id"])), r => Assert.True((bool)r)),
        ["notifications"] = new("notifications/get-notification-badge-count-by-userid-async", new { BadgeCount = 5 },
            async a => await a.GetNotificationBadgeCountAsync(), b => Assert.Equal(42, (long)b["OrgId"]), r => Assert.Equal(5, (int)r["BadgeCount"]!)),
        ["logbook"] = new("logbook/get-fuel-purchase-entry-by-id-async", new { Id = 31, AssetId = 11, Amount = 40.5m, Location = "Depot" },
            async a => await a.GetFuelPurchaseEntryByIdAsync(31), b => Assert.Equal(31, (long)b["Id"]), r => Assert.Equal(("Depot", 40.5m), ((string)r["Location"], (decimal)r["Amount"]!))),
        ["dashboard"] = new("dashboard/get-trip-distance-collection-async", new { ItemCollection = new[] { new { NumberOfTrips = 3, DayOfWeek = "Mon" } } },
            async a => await a.GetTripDistanceCollectionAsync(EntityType.Vehicle, SelectedDateType.ThisWeek, new List<long> { 8 }),
            b => Assert.Equal((EntityType.Asset, SelectedDateType.ThisWeek, 8L), (Enum.Parse<EntityType>((string)b["EntityType"]!), Enum.Parse<SelectedDateType>((string)b["SelectedDate"]!), (long)b["SiteIdCollection"]![0]!)),
            r => Assert.Equal(3, (int)r["ItemCollection"]![0]!["NumberOfTrips"]!)),
        ["selections"] = new("selections-and-options/get-country-display-format-collection-async", new[] { new { Id = 1, EnglishName = "English (UK)", ShortDatePattern = "dd/MM/yyyy" } },
            async a => await a.GetCountryDisplayFormatCollectionAsync(), b => Assert.Equal(42, (long)b["OrgId"]), r => Assert.Equal("dd/MM/yyyy", (string)r[0]!["ShortDatePattern"])),
        ["subscriptions"] = new("subscriptions/get-subscription-entity-state-summary-collection-by-orgid-async", new Dictionary<long, byte> { [11] = 4, [12] = 0 },
            async a => await a.GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync(), b => Assert.Equal(42, (long)b["OrgId"]),
            r => Assert.Equal(((int)SubscriptionState.SubscriptionInArrears, (int)SubscriptionState.Active), ((int)r["11"]!, (int)r["12"]!))),
        // Only the ids the user type and platform allow go to the server; the rest stay false.
        ["system users"] = new("system-users/get-authorization-by-group-id-collection", new Dictionary<int, long[]> { [20] = new long[] { 9 } },
            async a => await a.AuthorizeByPermissionIdsAndGroupAsync(new List<int> { CorePermissions.CAN_READ_SITES.Id, CorePermissions.CanActivateUnit.Id, 999 }, 9),
            b => Assert.Equal(new[] { 20, 4 }, b["PermissionIds"]!.Values<int>()),
            r => Assert.True(JToken.DeepEquals(JToken.Parse("""{"20":true,"4":false,"999":false}"""), r))),
        ["locations"] = new("locations/get-address-by-location-coordinates-async", new[] { new { Latitude = 51.5, Longitude = -0.1, Address = "1 High St" } },
            async a => await a.GetAddressByLocationCoordinatesAsync(51.5, -0.1), b => Assert.Equal(51.5, (double)b["Locations"]![0]!["Latitude"]!),
            r => Assert.Equal("1 High St", (string)r["Address"])),
        ["locations by address"] = new("locations/get-location-coordinates-by-address-async", new[] { new { Latitude = 51.5, Longitude = -0.1, Address = "1 High St" } },
            async a => await a.GetLocationCoordinatesByAddressAsync("1 High St"), b => Assert.Equal("1 High St", (string)b["Addresses"]![0]),
            r => Assert.Equal(51.5, (double)r["Latitude"]!)),
        ["avl by driver"] = new("avls/get-avl-collection-by-driverid-async", new { TripId = 500, PositionId = 9 },
            async a => await a.GetAvlCollectionByDriverIdAsync(21, 0, 0, false), b => Assert.Equal(21, (long)b["Id"]), r => Assert.Equal(500, (long)r["TripId"]!)),
        ["reminders"] = new("reminders/get-reminder-details-by-id-async", new { Id = 61, EntityId = 11, EntityType = 1 },
            async a => await a.GetReminderDetailsByIdAsync(61), b => Assert.Equal(61, (long)b["Id"]), r => Assert.Equal((int)ReminderEntityType.Asset, (int)r["EntityType"]!)),
        ["utilities"] = new("tools-and-utilities/get-conversion-unit-details-async", "l",
            async a => await a.GetUserConversionUnitAsync(UnitType.Volume, ConsumptionType.KmPerUnit, MeasurementType.SemiMetricUK), null, r => Assert.Equal("l", (string)r!)),
        ["devices"] = new("devices/register-device-token-async", "true",
            async a => await a.RegisterDeviceToken(new ModelDeviceToken { AccountId = 7, ApplicationId = "fleet.app", DeviceToken = "fcm-1" }),
            b => Assert.Equal("fcm-1", (string)b["Dto"]!["DeviceToken"]), r => Assert.True((bool)r)),
    };

    /// <summary>
    /// One theory case per key of Families, so adding an entry adds a case.
    /// </summary>
    public static TheoryData<string> FamilyNames => new(Families.Keys);

    [Theory]
    [MemberData(nameof(FamilyNames))]
    public async Task EachSubClientFamilySendsItsRouteAndReturnsItsModel(string family)
    {
        // Each case signs in on a fresh server before queuing the family's reply.
        var f = Families[family];
        using var server = new FleetServer();
        var api = await SignInAsync(server);
        server.Reply("fleet/api/" + f.Route, f.Data);

        var result = await f.Call(api);

        var request = server.Last("fleet/api/" + f.Route);
        // Every family call carries the login token.
        Assert.Equal("Bearer tok-1", request.Headers["Authorization"]);
        // Without a body check the arguments are expected in the query string, as the utilities
        // call sends them.
        if (f.CheckBody != null) f.CheckBody(request.Json);
        else Assert.Equal("?unitType=6&consumptionType=0&measurementType=6", request.Query);
        // Serializing the result lets one kind of check cover lists, objects, dictionaries and
        // plain values.
        f.CheckResult(JToken.FromObject(result));
    }

    /// <summary>A list address with no environment label is production (UK); uat and int hosts name theirs.</summary>
    [Theory]
    [InlineData("https://fleetmobileapi.example", "UK")]
    [InlineData("https://fleetmobileapi.uat.example", "UAT")]
    [InlineData("https://fleetmobileapi.int.example/", "INT")]
    public async Task TheServerListAddressGivesTheEnvironment(string listUrl, string environment)
    {
        using var server = new FleetServer();
        // An empty list limits the case to the environment header.
        server.Reply(ServerList, Array.Empty<object>());
        // ToListener sends the .example address to FleetServer, while the client still builds its
        // request from the original host.
        using var api = new TalsaTixFleetMobileApiClient(new HttpClientOptions(listUrl, new ToListener(new Uri(server.Url))));

        Assert.Empty(await api.GetServerEnvironmentCollectionAsync());
        Assert.Equal(environment, server.Last(ServerList).Headers["x-talsatix-fleet-env"]);
    }

    /// <summary>A list with no INT server still gets the three development servers (light, and one premium), with no URIs taken from INT.</summary>
    [Fact]
    public void TheFleetCollectionWithoutAnIntServerAddsTheDevelopmentServers()
    {
        // A list with a single UK server whose Meta marks it as light-enabled.
        var list = new ExtDtoServerEnvironmentCollection { Servers = new List<ExtDtoServerEnvironment>
        {
            new() { Name = "UK", FriendlyName = "TalsaTix Now", Meta = "#lightEnabled", Uri = new EnvironmentUri { FleetMobileApi = "https://fleetmobileapi.example" } }
        } };

        // Converted with an empty argument; five servers are expected, the UK one named UK#LIGHT.
        var servers = list.ToDtoFleetCollection("");

        Assert.Equal(5, servers.Count);
        Assert.Contains(servers, s => s.Name == "UK#LIGHT");
    }

    /// <summary>A wildcard placeholder is filled like a plain one; the rest go to the query string.</summary>
    [Fact]
    public void ARouteFillsItsWildcardPlaceholder()
    {
        // Method, base path, action, and a template holding one wildcard placeholder.
        var route = new WebApiRouteDefinition(HttpMethodName.Get, "api/files", "get-file-async", "{name*}");

        // name fills the placeholder; size has no placeholder, so it goes to the query string.
        Assert.Equal("api/files/get-file-async/report.pdf?size=2", route.ToUri(new Dictionary<string, string> { ["name"] = "report.pdf", ["size"] = "2" }));
    }

    /// <summary>Sends requests for the *.example hosts to the test server; any other request goes out unchanged.</summary>
    private sealed class ToListener(Uri target) : DelegatingHandler(new SocketsHttpHandler())
    {
        /// <summary>
        /// Only the scheme, host and port are replaced, and the path and query are kept, so a
        /// request to an .example host goes over http to FleetServer's host and port.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            if (request.RequestUri!.Host.EndsWith(".example"))
                request.RequestUri = new UriBuilder(request.RequestUri) { Scheme = "http", Host = target.Host, Port = target.Port }.Uri;
            return base.SendAsync(request, token);
        }
    }

    /// <summary>
    /// Status code and body that the server sends, and the exception expected. The first three come
    /// with status 200, so the envelope's HttpStatusCode alone decides the exception; a 401 with an
    /// empty body is expected to raise the unauthorised exception.
    /// </summary>
    public static TheoryData<int, string, Type> Failures => new()
    {
        { 200, """{"HttpStatusCode":500,"TalsaTixStatusMessage":"boom"}""", typeof(TalsaTixMobileUIException) },
        { 200, """{"HttpStatusCode":400,"ExceptionMessage":"Validation Error: name"}""", typeof(TalsaTixMobileValidationException) },
        { 200, """{"HttpStatusCode":403}""", typeof(TalsaTixMobileForbiddenException) },
        { 404, """{"HttpStatusCode":404}""", typeof(MobileNotFoundException) },
        { 401, "", typeof(TalsaTixMobileUnauthorizedException) },
    };

    [Theory]
    [MemberData(nameof(Failures))]
    public async Task ErrorEnvelopesAndUnauthorisedRepliesThrowTheirExceptions(int status, string body, Type expected)
    {
        using var server = new FleetServer();
        var api = await SignInAsync(server);
        // Raw reply for the asset call, sent with the given status and the body as written.
        server.ReplyRaw("fleet/api/assets/get-asset-collection-by-orgid-async", status, body);

        // Record.ExceptionAsync returns the thrown exception, or null when there is none, so a
        // missing throw fails IsType instead of escaping the test.
        var error = await Record.ExceptionAsync(() => api.GetAssetCollectionByOrgIdAsync(42));

        Assert.IsType(expected, error);
    }
}

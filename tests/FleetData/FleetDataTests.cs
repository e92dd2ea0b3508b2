/*
 * Tests the map geometry helper and the fleet data controller. Each controller fact builds a
 * FleetDataHost, whose fake server answers routes registered with On, counts requests through
 * HitsOf and keeps the last request body per route in Bodies, next to its cache and settings. A
 * fact usually registers responses, signs in, calls the controller and then checks server hits,
 * request bodies and cache keys to tell requests to the API from cached reads. Routes a fact does
 * not register are answered by the host's own defaults, such as the two organisations 42 and 43
 * and the sites of organisation 42. Some cache writes finish in the background, so the facts poll
 * with WaitUntil.
 */
using MvvmCross;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Common.Models;
using TalsaTix.Fleet.Utilities.Platform.Settings;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Models;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Users;
using Newtonsoft.Json.Linq;
using Xunit;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace Tests.FleetData;

/// <summary>
/// Distances come back in metres along the great circle, and the bounds check counts points on an
/// edge as inside.
/// </summary>
public class MapHelperTests
{
    [Fact]
    public void DistanceIsGreatCircleMetresAndBoundsIncludeTheirEdges()
    {
        // Identical points give exactly 0.
        Assert.Equal(0, MapHelper.DistanceBetweenCoordinates(51.5, -0.12, 51.5, -0.12));
        // These two points are a little over 343 km apart, so the result has to be in metres and
        // not kilometres.
        Assert.InRange(MapHelper.DistanceBetweenCoordinates(51.5074, -0.1278, 48.8566, 2.3522), 343_000, 344_500);
        // One degree of longitude on the equator is about 2π × 6,371 km / 360 ≈ 111.2 km, which
        // matches a mean earth radius.
        Assert.InRange(MapHelper.DistanceBetweenCoordinates(0, 0, 0, 1), 111_150, 111_250);
        // Swapping the two points gives the same distance to 6 decimal places.
        Assert.Equal(MapHelper.DistanceBetweenCoordinates(10, 20, -5, 30), MapHelper.DistanceBetweenCoordinates(-5, 30, 10, 20), 6);

        // The named tuple orders the edges as south, west, north and east.
        var bounds = (S: 51.0, W: -1.0, N: 52.0, E: 1.0);
        Assert.True(MapHelper.IsWithinBounds(bounds, 51.5, 0));
        // A point on both the north and west edges is inside, so the comparisons include equality.
        Assert.True(MapHelper.IsWithinBounds(bounds, 52.0, -1.0));
        // A point 0.01 degrees beyond an edge is outside.
        Assert.False(MapHelper.IsWithinBounds(bounds, 52.01, 0));
        Assert.False(MapHelper.IsWithinBounds(bounds, 51.5, 1.01));
    }
}

/// <summary>
/// Facts in one xUnit collection run one after another, which matters because settings are also
/// read through the static Mvx resolver.
/// </summary>
[Collection("FleetData")]
public class DataControllerTests
{
    [Fact]
    public async Task ServerListIsFetchedOnceAndCachedUntilReset()
    {
        using var host = new FleetDataHost();
        const string route = "get-server-environments-async";

        // False asks for the cached list if there is one; this first call reaches the server and
        // also stores the list under "ServersList".
        var servers = await host.Data.GetServerEnvironmentCollection(false);
        Assert.Equal("UK", Assert.Single(servers).Name);
        Assert.Equal("UK", Assert.Single(await host.Cache.GetObject<List<ModelServerEnvironment>>("ServersList")).Name);

        await host.Data.GetServerEnvironmentCollection(false);
        // The second call without a refresh is served from the cache, so the route was hit only
        // once.
        Assert.Equal(1, host.Server.HitsOf(route));

        // True forces a new request even though a list is cached.
        Assert.Single(await host.Data.GetServerEnvironmentCollection(true));
        Assert.Equal(2, host.Server.HitsOf(route));
    }

    [Fact]
    public async Task ListsRefreshOnceADayAndClearCacheDropsDataAndSelections()
    {
        using var host = new FleetDataHost();
        await host.SignInAsync();
        const string orgs = "get-organisation-collection-by-userid-async";

        // The first read stamps the day (a missing stamp counts as expired); the refresh keeps the stored list.
        await FleetDataHost.WaitUntil(async () => await host.Cache.GetObject<DateTime>("OrganisationList_date_updated") == DateTime.Today);
        // Once today's stamp is written, the organisation list counts as fresh.
        Assert.False(await host.Data.IsExpired<List<OrganisationEntity>>("OrganisationList"));
        // This sets the flag behind IsFirstTimeFor_17_15, which ClearCache has to reset.
        await host.Data.SetupFirstTimeFor_17_15();
        Assert.False(await host.Data.IsFirstTimeFor_17_15());
        Assert.Equal(2, await host.Data.GetOrganisationCount());
        // The hit count is noted here so the reads after ClearCache can be measured against it.
        var hits = host.Server.HitsOf(orgs);

        // ClearCache drops the cached lists, their day stamps, the selected organisation, the
        // first-time flag and the per-organisation site lists, as the checks below show.
        await host.Data.ClearCache();

        Assert.True(await host.Data.IsExpired<List<OrganisationEntity>>("OrganisationList"));
        Assert.Null(await host.Data.GetSelectedOrganisationAsync());
        Assert.True(await host.Data.IsFirstTimeFor_17_15());
        // Reading a removed stamp returns default(DateTime), the value that counts as expired.
        Assert.Equal(default, await host.Cache.GetObject<DateTime>("OrganisationList_date_updated"));
        // Site lists are cached per organisation under "SiteList" plus the id, so no key with that
        // prefix may remain.
        Assert.Empty(await host.Cache.GetCacheKeys("SiteList"));

        Assert.Equal(new long[] { 42, 43 }, (await host.Data.GetOrganisationsForUser()).Select(o => o.Id));
        // Because the list has expired, the next read makes exactly one new request.
        Assert.Equal(hits + 1, host.Server.HitsOf(orgs));
        await FleetDataHost.WaitUntil(async () => await host.Cache.GetObject<DateTime>("OrganisationList_date_updated") == DateTime.Today);
        // The day stamp is written again after that read without another request.
        Assert.Equal(hits + 1, host.Server.HitsOf(orgs));

        // Rebuilding the database leaves the cache with no keys at all.
        host.Data.RecreateDatabase();
        Assert.Empty(await host.Cache.GetCacheKeys());
    }

    [Fact]
    public async Task OrganisationSitesAssetsDriversAndEventsKeepTheirSelections()
    {
        using var host = new FleetDataHost();
        // Van 1 is on site 1 and Car 2 on site 2, each driver is on one of those sites, and the
        // event list repeats id 3 to test removal of duplicates.
        host.Server.On("get-asset-collection-by-orgid-async", new[] { new { Id = 11, OrgId = 42, SiteId = 1, Name = "Van 1" }, new { Id = 12, OrgId = 42, SiteId = 2, Name = "Car 2" } })
            .On("get-driver-collection-by-orgid-async", new[] { new { Id = "21", OrgId = "42", SiteIdCollection = new[] { 1 }, Name = "Ann" }, new { Id = "22", OrgId = "42", SiteIdCollection = new[] { 2 }, Name = "Bob" } })
            .On("get-event-collection-by-orgid-async", new[] { new { Id = "3", OrgId = "42", Name = "Speeding" }, new { Id = "4", OrgId = "42", Name = "Idling" }, new { Id = "3", OrgId = "42", Name = "Speeding" } });
        await host.SignInAsync();

        // Organisation: the choice is stored and flagged in the cached list; the org session sets the user type and features.
        Assert.Equal(42, (await host.Data.GetSelectedOrganisationAsync()).Id);
        // The cached list marks exactly one organisation as selected, the one returned above.
        Assert.Equal(42, (await host.Cache.GetObject<List<OrganisationEntity>>("OrganisationList")).Single(o => o.Selected).Id);
        // The default organisation session response sets the user type and the USA ruleset flag in
        // the settings.
        Assert.Equal((SystemUserType.Admin, true), (host.Settings.SystemUserType, host.Settings.HasUSARulesetInUse));

        // Sites: cached per org, then all selected, then one deselected.
        Assert.Equal(new[] { "Branch", "Depot" }, (await host.Data.GetSitesByOrgId(42)).Select(s => s.Name));
        // Both sites are cached under the key for organisation 42.
        Assert.Equal(2, (await host.Cache.GetObject<List<SiteEntity>>("SiteList42")).Count);
        await host.Data.SelectAllSitesForOrg();
        Assert.Equal(2, await host.Data.GetSelectedSiteCount(42));
        // Saving a site with Selected false removes it from the selections, leaving only site 1.
        await host.Data.SaveSiteSelection(new SiteEntity { Id = 2, OrgId = 42, Name = "Branch", Selected = false });
        Assert.Equal("Depot", Assert.Single(await host.Data.GetSiteSelectionsByOrgId(42)).Name);
        // Every site read in this fact is served from a single request.
        Assert.Equal(1, host.Server.HitsOf("get-site-collection-by-orgid-async"));

        // Assets: the first pass selects all (within the limit); a deselection is kept; lists are filtered by the selected sites.
        await host.Data.InitializeAssetSelectionsAsync();
        // The first pass selects both assets, the number being within the selection limit.
        Assert.Equal(2, (await host.Data.GetAllAssetSelections()).Count);
        Assert.Equal(2, await host.Data.FetchAssetCountForOrg());
        // Only site 1 is still selected, so Car 2 on site 2 is left out.
        Assert.Equal("Van 1", Assert.Single(await host.Data.GetAssetsForOrgAndSelectedSites()).Name);
        Assert.Equal(1, await host.Data.SaveAssetSelection(new AssetEntity { Id = 11, OrgId = 42, SiteId = 1, Name = "Van 1", Selected = false }));
        // The count drops to 0: Van 1 is now deselected, and Car 2 is not counted because its site
        // is not selected.
        Assert.Equal(0, await host.Data.GetSelectedAssetCount());
        await host.Data.InitializeAssetSelectionsAsync();
        // A second pass does not reselect Van 1, so only asset 12 is left among the selections.
        Assert.Equal(12, Assert.Single(await host.Data.GetAllAssetSelections()).Id);
        Assert.Equal("Car 2", (await host.Data.GetAssetById(12)).Name);
        // All asset reads in this fact share a single request.
        Assert.Equal(1, host.Server.HitsOf("get-asset-collection-by-orgid-async"));

        // Drivers: an admin's first pass selects all drivers; selections count per selected site.
        await host.Data.InitializeDriverSelectionsAsync();
        // Both drivers are selected for an admin, but only the driver on site 1 counts while site
        // 2 is deselected.
        Assert.Equal(1, await host.Data.GetSelectedDriverCount());
        await host.Data.SaveDriverSelection(new DriverEntity { Id = 21, OrgId = 42, SiteIdCollection = new List<long> { 1 }, Name = "Ann", Selected = false });
        Assert.Equal(0, await host.Data.GetSelectedDriverCount());
        // The organisation's driver selections still hold driver 22 even though its site is not
        // selected.
        Assert.Equal(22, Assert.Single(await host.Data.GetDriverSelectionsByOrgId(42)).Id);
        Assert.Equal("Bob", (await host.Data.GetDriverById(22)).Name);

        // Events: duplicates from the API are dropped; a batch selects and deselects; the cached list takes the flags in the background.
        await host.Data.SaveEventSelections(new List<EventEntity> { new() { Id = 3, OrgId = 42, Selected = true }, new() { Id = 4, OrgId = 42, Selected = true } });
        // Three API entries with id 3 repeated give two events, sorted by name.
        Assert.Equal(new[] { "Idling", "Speeding" }, (await host.Data.GetEventsForOrg()).Select(e => e.Name));
        Assert.Equal(2, await host.Data.GetSelectedEventsCount());
        // The Selected flags reach the cached "EventList" in the background, so the fact polls for
        // them.
        await FleetDataHost.WaitUntil(async () => (await host.Cache.GetObject<List<EventEntity>>("EventList"))?.All(e => e.Selected) == true);
        // A batch entry with Selected false removes event 4, leaving event 3.
        await host.Data.SaveEventSelections(new List<EventEntity> { new() { Id = 4, OrgId = 42, Selected = false } });
        Assert.Equal(3, Assert.Single(await host.Data.GetEventSelectionsByOrgId(42)).Id);
    }

    [Fact]
    public async Task ADriverOnTwoSelectedSitesIsListedAndCountedOnce()
    {
        using var host = new FleetDataHost();
        // The only driver belongs to both sites, so a filter by selected sites would match it
        // twice without deduplication.
        host.Server.On("get-driver-collection-by-orgid-async", new[] { new { Id = "21", OrgId = "42", SiteIdCollection = new[] { 1, 2 }, Name = "Ann" } });
        await host.SignInAsync();
        await host.Data.SelectAllSitesForOrg();
        await host.Data.InitializeDriverSelectionsAsync();

        // With both sites selected, the driver is listed once and also counted once below.
        Assert.Equal("Ann", Assert.Single(await host.Data.GetDriversForOrgAndSelectedSites(fetchFromApi: true)).Name);
        Assert.Single(await host.Data.GetSelectedDriversForOrgAndSelectedSites());
        Assert.Equal(1, await host.Data.GetSelectedDriverCount());
    }

    [Fact]
    public async Task ANormalUsersOwnDriverIsSelectedOnceOverRepeatedRuns()
    {
        using var host = new FleetDataHost();
        // The organisation session reports user type 2, the normal-user case this fact covers, for
        // organisation 42.
        host.Server.On("reload-org-specific-session-parameters-async", new { SystemUserType = 2, OrganisationDetail = new { Id = 42 } })
            .On("get-driver-collection-by-orgid-async", new[] { new { Id = "21", OrgId = "42", SiteIdCollection = new[] { 1 }, Name = "Ann" }, new { Id = "22", OrgId = "42", SiteIdCollection = new[] { 1 }, Name = "Bob" } });
        await host.SignInAsync();
        // The profile id matches driver 21, which is the only driver a normal user's pass may
        // select.
        host.Settings.UserProfile = new ModelSystemUser { Id = 21 };

        await host.Data.InitializeDriverSelectionsAsync();
        // A second pass must not add driver 21 again or select driver 22.
        await host.Data.InitializeDriverSelectionsAsync();

        Assert.Equal(21, Assert.Single(await host.Data.GetAllDriverSelections()).Id);
    }

    [Fact]
    public async Task SelectingTheDriverOfAUserWhoIsNoDriverKeepsTheSelections()
    {
        using var host = new FleetDataHost();
        host.Server.On("get-driver-collection-by-orgid-async", new[] { new { Id = "21", OrgId = "42", SiteIdCollection = new[] { 1 }, Name = "Ann" } });
        await host.SignInAsync();
        await host.Data.InitializeDriverSelectionsAsync();
        await host.Data.SetupFirstTimeFor_17_15();
        // No driver has id 5, so there is nothing to select for this user.
        host.Settings.UserProfile = new ModelSystemUser { Id = 5 };

        await host.Data.SelectDriverForCurrentUser();

        // The selection made by the earlier pass survives the call unchanged.
        Assert.Equal(21, Assert.Single(await host.Data.GetAllDriverSelections()).Id);
    }

    [Fact]
    public async Task AssetDriverAndEventSelectionsStartBeforeAnOrganisationIsChosen()
    {
        using var host = new FleetDataHost();

        // No one is signed in and no organisation is chosen; the three passes must complete and
        // leave the selections empty.
        await host.Data.InitializeAssetSelectionsAsync();
        await host.Data.InitializeDriverSelectionsAsync();
        await host.Data.InitializeEventSelectionsAsync();

        Assert.Empty(await host.Data.GetAllAssetSelections());
        Assert.Empty(await host.Data.GetAllEventSelections());
    }

    /// <summary>
    /// Builds the API's timestamp shape from an ISO string: the first 19 characters, up to the
    /// seconds and without the trailing Z, are parsed for both the local and UTC fields, and the
    /// time zone is given as UTC.
    /// </summary>
    private static object At(string iso) => new { DateTime = DateTime.Parse(iso[..19]), DateTimeUtc = DateTime.Parse(iso[..19]), IsoDateTimeString = iso, UtcIsoDateTimeString = iso, TimeZoneShortCode = "UTC" };

    /// <summary>
    /// A trip position carries the timestamp, a nested latitude and longitude, and the coordinates
    /// as "lat,lng" text.
    /// </summary>
    private static object Position(double lat, double lng, string iso) => new { TimeStamp = At(iso), LatLng = new { Latitude = lat, Longitude = lng }, Location = $"{lat},{lng}" };

    [Fact]
    public async Task PositionsAndTripsComeFromTheApiThenFromTheCache()
    {
        using var host = new FleetDataHost();
        // The latest-position handler returns one position per requested asset id taken from the
        // body, so the body shows which assets were asked for.
        host.Server.On("get-asset-collection-by-orgid-async", new[] { new { Id = 11, OrgId = 42, SiteId = 1, Name = "Van 1", DefaultDriverId = 21 } })
            .On("get-driver-collection-by-orgid-async", new[] { new { Id = "21", OrgId = "42", SiteIdCollection = new[] { 1 }, Name = "Ann" } })
            .On("get-latest-position-collection-by-assetids-and-driverids-async", b => b["AssetIds"]!.Select(id => new
            {
                AssetId = (string)id, DriverId = "-1", Speed = new { StringValue = "80.456", Unit = "km/h" }, ViewMode = 0, MovementStatus = 1,
                TimeStamp = At("2024-05-01T09:00:00Z"), LatLng = new { Latitude = 51.5, Longitude = -0.1 }
            }))
            .On("get-position-collection-by-tripid-async", new[] { Position(51.5, -0.1, "2024-05-01T09:00:00Z"), Position(51.6, -0.2, "1900-01-01T00:00:00Z") })
            .On("get-combined-trip-information-collection-by-assetid-async", new
            {
                TripCollection = new[] { new { TripId = "501", AssetId = "11", DriverId = "-1", StartTime = At("2024-05-01T08:00:00Z"), Notes = "" } },
                EventItemCollection = new[] { new { EventId = "3", Description = "Speeding", StartTime = At("2024-05-01T08:30:00Z"), Position = Position(51.5, -0.1, "2024-05-01T08:30:00Z") } },
                CostEntryCollection = new[] { new { Id = 601, AssetId = 11, Amount = 12.5m } },
                FuelPurchaseEntryCollection = new[] { new { Id = 701, AssetId = 11, Amount = 40m, Location = "Depot" } }
            })
            .On("get-event-item-collection-by-tripinfo-async", new[]
            {
                new { EventId = "3", StartTime = At("2024-05-01T08:30:00Z"), Position = Position(51.5, -0.1, "2024-05-01T08:30:00Z") },
                new { EventId = "4", StartTime = At("2024-05-01T08:40:00Z"), Position = Position(0, 0, "2024-05-01T08:40:00Z") }
            })
            .On("update-trip-parameters-async", "true");
        await host.SignInAsync();
        const string latest = "get-latest-position-collection-by-assetids-and-driverids-async";

        // The latest position takes the asset's default driver, and is kept a minute per asset and view mode.
        var position = Assert.Single(await host.Data.GetLatestFavouritePositions(new List<long> { 11 }, null, false));
        // Driver -1 is replaced by the asset's default driver 21, the speed text "80.456" is
        // rounded to "80.46", and movement status 1 is shown as "Moving".
        Assert.Equal(("11", "21", "80.46", "km/h", "Moving"), (position.AssetId, position.DriverId, position.Speed, position.SpeedUnit, position.MovementStatus));
        // The position is kept in memory under the asset id and view mode joined by an underscore,
        // giving "11_0".
        Assert.Equal(51.5, (await host.Cache.GetObjectInMemory<ExtendedPositionEntity>("11_0")).Latitude);
        Assert.Single(await host.Data.GetLatestFavouritePositions(new List<long> { 11 }, null, false));
        // Bodies holds the last request, and its empty AssetIds shows that the cached asset 11 was
        // not requested again.
        Assert.Empty(host.Server.Bodies[latest]["AssetIds"]!);
        await host.Data.GetLatestFavouritePositions(new List<long> { 11 }, null, false, mustFetch: true);
        // mustFetch asks for asset 11 again although its position is still cached.
        Assert.Equal(11, (long)host.Server.Bodies[latest]["AssetIds"]![0]!);

        // Trip positions: a placeholder timestamp (1900) is dropped; the list is cached per trip and view mode.
        var trail = await host.Data.GetPositionsForTrip(501, 0);
        // Both positions are kept, but the one with the placeholder timestamp comes back with a
        // null timestamp string.
        Assert.Equal(new[] { "2024-05-01T09:00:00Z", null }, trail.Select(p => p.TimeStampIsoDTStr));
        await host.Data.GetPositionsForTrip(501, 0);
        // The second read for the same trip and view mode comes from the cache.
        Assert.Equal(1, host.Server.HitsOf("get-position-collection-by-tripid-async"));

        // Trips with events, costs and fuel: cached per favourite until deleted; a saved trip replaces its cached copy.
        var (trips, events, costs, fuel) = await host.Data.GetTripsForFavourite(11, true);
        // The trip's driver -1 is replaced by the asset's default driver 21.
        Assert.Equal((501L, 21L), (Assert.Single(trips).TripId, trips[0].DriverId));
        Assert.Equal(("Speeding", 601L, "Depot"), (Assert.Single(events).Description, Assert.Single(costs).Id, Assert.Single(fuel).Location));
        trips[0].Comments = "site visit";
        Assert.True(await host.Data.SaveTrip(trips[0]));
        // The trip's Comments are sent to the API as Notes.
        Assert.Equal("site visit", (string)host.Server.Bodies["update-trip-parameters-async"]["Dto"]!["Notes"]);
        // The saved trip replaces its cached copy, so the next read shows the new comment without
        // another request.
        Assert.Equal("site visit", Assert.Single((await host.Data.GetTripsForFavourite(11, true)).Trips).Comments);
        Assert.Equal(1, host.Server.HitsOf("get-combined-trip-information-collection-by-assetid-async"));
        await host.Data.ClearTripsForFavourite(11);
        await host.Data.GetTripsForFavourite(11, true);
        // After ClearTripsForFavourite the trips are requested again, making a second hit.
        Assert.Equal(2, host.Server.HitsOf("get-combined-trip-information-collection-by-assetid-async"));

        // Trip events: only those with a position when asked, newest first.
        Assert.Equal(2, (await host.Data.GetEventsForTrip(501, 0, true, false)).Count);
        // With the last flag true, event 4, whose position is at 0,0, is left out as having no
        // position, and event 3 remains.
        Assert.Equal(3, Assert.Single(await host.Data.GetEventsForTrip(501, 0, true, true)).EventId);
    }

    [Fact]
    public async Task NotificationsPageBackwardsAndRulesAreSavedAndDeleted()
    {
        using var host = new FleetDataHost();
        // The rule list acts as the server's store; the save and delete handlers below change it
        // so later reads reflect those changes.
        var rules = new List<JObject> { JObject.FromObject(new { NotificationId = "r1", NotificationName = "Speeding", RuleType = 0, AssetIds = new[] { "11" }, DriverIds = new string[0], EventIds = new[] { "3" } }) };
        // A request with no ExtraDateTime gets the newest page; any other request gets the older
        // page holding only n3.
        host.Server.On("get-notification-collection-on-demand-by-userid-async", b => b["ExtraDateTime"]!.Type == JTokenType.Null
                ? new[] { new { NotificationId = "n1", EventName = "Speeding", CreatedUtcTime = new DateTime(2024, 5, 2) }, new { NotificationId = "n2", EventName = "Idling", CreatedUtcTime = new DateTime(2024, 5, 1) } }
                : new[] { new { NotificationId = "n3", EventName = "Harsh braking", CreatedUtcTime = new DateTime(2024, 4, 30) } })
            .On("update-notification-collection-async", "true")
            .On("delete-notification-collection-async", "true")
            .On("get-notification-event-item-collection-by-id-async", new[] { new { NotificationId = "n1", EventId = "3", Description = "Speeding" } })
            .On("get-notification-rule-collection-by-org-and-user-id-async", _ => rules)
            .On("save-notification-rule-async", b => { var rule = (JObject)b["Dto"]!; rule["NotificationId"] = "r2"; rules.Add(rule); return rule; })
            .On("delete-notification-rule-collection-async", b => { rules.RemoveAll(r => b["Dto"]!["NotificationIds"]!.Values<string>().Contains((string)r["NotificationId"])); return "true"; });
        await host.SignInAsync();

        // A refresh loads the newest page; the next call asks for what is older than the oldest cached one and adds it.
        Assert.Equal(new[] { "n1", "n2" }, (await host.Data.GetNotifications(true)).Select(n => n.NotificationId));
        // False asks for the next older page instead of a refresh.
        Assert.Equal("n3", Assert.Single(await host.Data.GetNotifications(false)).NotificationId);
        // The request asks for notifications older than n2, the oldest cached one.
        Assert.Equal(new DateTime(2024, 5, 1), (DateTime)host.Server.Bodies["get-notification-collection-on-demand-by-userid-async"]["ExtraDateTime"]!);
        // The older page is appended after the cached ones, in their order.
        Assert.Equal(new[] { "n1", "n2", "n3" }, (await host.Data.GetNotificationsFromCache()).Select(n => n.NotificationId));

        await host.Data.UpdateNotifications(new List<string> { "n1" }, false);
        // The IsRead flag reaches the cached list in the background, so the fact polls for it.
        await FleetDataHost.WaitUntil(async () => (await host.Data.GetNotificationsFromCache())?.Single(n => n.NotificationId == "n1").IsRead == true);
        Assert.True(await host.Data.DeleteNotifications(new List<string> { "n2" }));
        // Deleting through the API also removes n2 from the cache.
        Assert.Equal(new[] { "n1", "n3" }, (await host.Data.GetNotificationsFromCache()).Select(n => n.NotificationId));
        Assert.Equal("n1", Assert.Single(await host.Data.GetNotificationEventsByNotificationId(new List<string> { "n1" })).NotificationId);

        // Rules: read once a day from the API into memory; saving and deleting go to the API.
        Assert.Equal(new List<long> { 11 }, Assert.Single(await host.Data.GetNotificationRules()).AssetIds);
        Assert.Equal("Speeding", (await host.Data.GetNotificationRuleByNotificationId("r1")).NotificationName);
        // Looking up a rule by id uses the list already held in memory, so the route was hit once.
        Assert.Equal(1, host.Server.HitsOf("get-notification-rule-collection-by-org-and-user-id-async"));
        var saved = await host.Data.SaveNotificationRule(new NotificationRuleEntity { NotificationName = "Idling", RuleType = "Drivers", AssetIds = new(), DriverIds = new() { 21 }, EventIds = new() { 4 } });
        // The rule type is given as text here, while the stored rules carry a number.
        Assert.Equal(("r2", "Drivers"), (saved.NotificationId, saved.RuleType));
        // The saved rule shows up in the rule list next to r1.
        Assert.Equal(new[] { "r1", "r2" }, (await host.Data.GetNotificationRules()).Select(r => r.NotificationId));
        await host.Data.DeleteNotificationRules(new List<string> { "r1" });
        // Only r2 is left after deleting r1.
        Assert.Equal("r2", Assert.Single(await host.Data.GetNotificationRules()).NotificationId);
    }

    [Fact]
    public async Task RegionalSettingsAreStoredForLookupsAndUserSettingsPersist()
    {
        using var host = new FleetDataHost();
        // The third language code is not a culture name, to check that an unknown culture keeps
        // its own name.
        host.Server.On("get-all-regional-setting-selections-async", new
        {
            Countries = new[] { new { CountryCode = "GB", Name = "United Kingdom", DialingCode = 44 } },
            Languages = new[] { new { Id = 1, Code = "en_GB", Name = "English (UK)" }, new { Id = 2, Code = "en_US", Name = "English (US)" }, new { Id = 3, Code = "no such culture", Name = "Other" } },
            MeasurementTypes = new[] { new { Id = 6, Name = "Metric" } },
            ConsumptionTypes = new[] { new { Id = 1, Name = "l/100km" } },
            Locales = new[] { new { Id = 2057, Name = "English (UK)", ShortDatePattern = "dd/MM/yyyy" } }
        }).On("save-systemuser-async", b => b["Dto"]!);
        // This user signs in without choosing an organisation, and the regional lists are empty
        // until GetAndStoreSettings runs.
        await host.SignInAsync(selectOrg: false);
        Assert.Null(await host.Data.GetCountryList());

        await host.Data.GetAndStoreSettings();

        Assert.Equal(("GB", "United Kingdom", 44), Assert.Single(await host.Data.GetCountryList()) is var c ? (c.Code, c.Name, c.DialingCode) : default);
        // en_GB and en_US become one "en" entry; an unknown culture keeps its name.
        Assert.Equal(new[] { ("en", "English"), ("no such culture", "Other") }, (await host.Data.GetLanguageList()).Select(l => (l.Code, l.Name)));
        Assert.Equal("Metric", Assert.Single(await host.Data.GetMeasurementUnitTypeList()).Name);
        Assert.Equal("l/100km", Assert.Single(await host.Data.GetConsumptionUnitTypeList()).Name);
        Assert.Equal("dd/MM/yyyy", Assert.Single(await host.Data.GetDisplayFormatList()).ShortDatePattern);

        // Saving the profile keeps the session token in the user settings; sign-in details are stored encrypted.
        await host.Data.SaveSettings(new ModelSystemUser { Id = 5, FirstName = "Ann" });
        // The saved profile is sent whole in the request's Dto.
        Assert.Equal("Ann", (string)host.Server.Bodies["save-systemuser-async"]["Dto"]!["FirstName"]);
        // Saving the profile keeps the token from sign-in.
        Assert.Equal("tok-1", host.Settings.AuthToken);
        host.Settings.Username = "drv@fleet";
        Assert.Equal("drv@fleet", host.Settings.Username);
        // The raw settings entry differs from the plain user name returned by the property.
        Assert.NotEqual("drv@fleet", Mvx.Resolve<ISettings>().GetValueOrDefault("Username", ""));
        host.Settings.SelectedMapLabels = new List<AssetsLabelsOptions> { AssetsLabelsOptions.Name, AssetsLabelsOptions.Registration };
        // The chosen labels are stored as one dash-terminated string in the raw settings.
        Assert.Equal("9-14-", Mvx.Resolve<ISettings>().GetValueOrDefault("SelectedLabels", ""));
    }

    [Fact]
    public async Task AssetsAndDevicesAreSavedThroughTheApiAndTheCachedListFollows()
    {
        using var host = new FleetDataHost();
        // Saving an asset answers "77" as the new id, and the detail handler echoes the requested
        // id.
        host.Server.On("get-asset-collection-by-orgid-async", new[] { new { Id = 11, OrgId = 42, SiteId = 1, Name = "Van 1" } })
            .On("get-assettype-collection-async", new[] { new { Id = 1, Name = "Van", Image = "van" } })
            .On("save-asset-async", "77")
            .On("get-asset-detail-by-id-async", b => new { Id = (long)b["Id"]!, OrgId = 42, Name = "Truck 7", RegistrationNo = "AB12 CDE", AssetType = new { Id = 1, Name = "Van" } })
            .On("is-asset-regnumber-unique-by-orgid-async", "true")
            .On("get-asset-device-detail-by-id-async", new { Id = 77, MobileDeviceId = 9, ImeiNumber = "356938035643809", Odometer = new { Unit = "km", StringValue = "1200" } })
            .On("save-asset-device-detail-async", "2")
            .On("is-asset-device-commissioned-async", "true")
            .On("delete-asset-device-async", "true");
        await host.SignInAsync();
        Assert.Equal("van", Assert.Single(await host.Data.GetAssetTypes()).Image);
        Assert.Single(await host.Data.GetAssetsForOrg());

        // A new asset is saved, then takes its new id in the cached list.
        var asset = new AssetEntity { OrgId = 42, SiteId = 1, Name = "Truck 7", RegistrationNo = "AB12 CDE" };
        // Id 0 stands for an asset that is not saved yet when checking the registration number.
        Assert.True(await host.Data.IsAssetRegNumberUniqueByOrgId(0, "AB12 CDE"));
        var id = await host.Data.SaveAsset(asset);
        // SaveAsset returns the id parsed from the answer, and the request carries the asset's
        // name.
        Assert.Equal((77L, "Truck 7"), (id, (string)host.Server.Bodies["save-asset-async"]["Dto"]!["Name"]));
        await host.Data.UpdateSingleAsset(asset, id);
        // Passing the new id adds the asset to the cached list; Order is used because its position
        // in the list is not fixed.
        Assert.Equal(new long[] { 11, 77 }, (await host.Cache.GetObject<List<AssetEntity>>("AssetList")).Select(a => a.Id).Order());
        Assert.Equal(2, await host.Data.FetchAssetCountForOrg());
        Assert.Equal("Truck 7", (await host.Data.GetAssetById(77)).Name);
        Assert.Equal(("AB12 CDE", "Van"), (await host.Data.GetAssetDetailById(77)) is var d ? (d.RegistrationNo, d.AssetType.Name) : default);
        // Asking for id 0 gives null instead of an asset detail.
        Assert.Null(await host.Data.GetAssetDetailById(0));

        // Device: read, saved (the status comes back as text), commissioned, removed.
        var device = await host.Data.GetAssetDeviceDetailByIdAsync(77);
        Assert.Equal(("356938035643809", "1200", "km"), (device.ImeiNumber, device.Odometer.Value, device.Odometer.Unit));
        device.Odometer.Value = "1300";
        // The API's text answer is mapped to the registration status enum.
        Assert.Equal(MobileDeviceRegistrationStatus.ImeiAlreadyInUse, await host.Data.SaveAssetDeviceDetailAsync(device));
        // The JSONPath search finds the Odometer value wherever it is nested in the request body.
        Assert.Equal("1300", (string)host.Server.Bodies["save-asset-device-detail-async"].SelectToken("$..Odometer.StringValue"));
        Assert.True(await host.Data.IsAssetDeviceCommissionedAsync(77));
        Assert.True(await host.Data.DeleteAssetDeviceAsync(77));
    }

    [Fact]
    public async Task CostsAndFuelPurchasesAreSavedAndReadBack()
    {
        using var host = new FleetDataHost();
        // The fuel save handler returns "701" only for a new entry with id 0 and an empty answer
        // otherwise.
        host.Server.On("get-cost-type-collection-async", new[] { new { Id = 3, Name = "Tolls" } })
            .On("save-cost-entry-async", "601")
            .On("get-cost-entry-by-id-async", b => new { Id = (long)b["Id"]!, AssetId = 11, CostTypeId = 3, CostTypeDescription = "Tolls", Amount = 12.5m })
            .On("save-fuel-purchase-entry-async", b => (long)b["Dto"]!["Id"]! == 0 ? "701" : "")
            .On("get-fuel-purchase-entry-by-id-async", b => new { Id = (long)b["Id"]!, AssetId = 11, Amount = 40m, Location = "Depot", Volume = new { Unit = "l", StringValue = "35" } })
            .On("get-converted-volume-async", new { Unit = "gal", StringValue = "9.25" });
        await host.SignInAsync(selectOrg: false);
        // The cost type list is null before an organisation is chosen; the second sign-in chooses
        // one.
        Assert.Null(await host.Data.GetCostTypeList());
        await host.SignInAsync();

        // The cost type id comes back as the string "3".
        Assert.Equal(("3", "Tolls"), Assert.Single(await host.Data.GetCostTypeList()) is var t ? (t.Id, t.Name) : default);
        Assert.Equal("USD", Assert.Single(await host.Data.GetCurrencyList()).CurrencyCode);
        await host.Data.SaveCost(new CostEntity { AssetId = 11, CostTypeId = "3", Amount = 12.5m, Comments = "M4" });
        // The string cost type id "3" is sent to the API as the number 3.
        Assert.Equal(("M4", 3L), ((string)host.Server.Bodies["save-cost-entry-async"]["Dto"]!["Comments"], (long)host.Server.Bodies["save-cost-entry-async"]["Dto"]!["CostTypeId"]!));
        Assert.Equal(("Tolls", 12.5m), (await host.Data.GetCostById(601)) is var cost ? (cost.CostTypeDescription, cost.Amount) : default);

        // A fuel save counts as failed when the API answers with no id.
        Assert.True(await host.Data.SaveFuelPurchase(new ModelFuelPurchaseEntry { AssetId = 11, Amount = 40m }));
        // Id 5 gets the empty answer, which counts as a failed save.
        Assert.False(await host.Data.SaveFuelPurchase(new ModelFuelPurchaseEntry { Id = 5, AssetId = 11 }));
        Assert.Equal(("Depot", 40m, "35"), (await host.Data.GetFuelById(701)) is var fuel ? (fuel.Location, fuel.Amount, fuel.Volume.Value) : default);
        var gallons = await host.Data.ConvertVolume(new ModelUnitOfMeasureEntity { Unit = "l", Value = "35" }, "gal");
        Assert.Equal(("gal", "9.25"), (gallons.Unit, gallons.Value));
    }

    [Fact]
    public async Task DashboardKeepsItsSelectionsAndAsksTheApiForGraphs()
    {
        using var host = new FleetDataHost();
        host.Server.On("get-trip-distance-collection-async", new { ItemCollection = new[] { new { NumberOfTrips = 3, DayOfWeek = "Mon" } } })
            .On("get-driving-event-collection-async", new { });
        await host.SignInAsync();
        var week = SelectedDateType.ThisWeek;

        // Monthly is returned when no date range has been saved.
        Assert.Equal(SelectedDateType.Monthly, await host.Data.GetDashboardDateSelection());
        await host.Data.SaveDashboardDateSelection(week);
        Assert.Equal(week, await host.Data.GetDashboardDateSelection());
        Assert.Null(await host.Data.GetDashboardSiteSelections());
        await host.Data.SaveDashboardSiteSelections(new List<long> { 1, 2 });
        Assert.Equal(new long[] { 1, 2 }, await host.Data.GetDashboardSiteSelections());

        Assert.Equal(3, Assert.Single((await host.Data.GetAverageTripDistanceCollectionAsync(EntityType.Vehicle, week, new List<long> { 1, 2 })).ItemCollection).NumberOfTrips);
        // The selected site ids are passed on in the request body.
        Assert.Equal(new long[] { 1, 2 }, host.Server.Bodies["get-trip-distance-collection-async"]["SiteIdCollection"]!.Values<long>());
        Assert.NotNull(await host.Data.GetDrivingEventsAsync(EntityType.Vehicle, week, new List<long> { 1 }));

        // Switching organisation drops the dashboard sites.
        await host.Data.SaveOrgSelection((await host.Data.GetOrganisationsForUser()).First(o => o.Id == 43));
        // Choosing organisation 43 clears the dashboard sites saved for organisation 42.
        Assert.Null(await host.Data.GetDashboardSiteSelections());
    }

    [Fact]
    public async Task AuthorizationAndSubscriptionsComeFromTheApi()
    {
        using var host = new FleetDataHost();
        // The authorization answer is a map from ids to lists of group ids.
        host.Server.On("get-authorization-by-group-id-collection", new Dictionary<int, long[]> { [20] = new long[] { 9 } })
            .On("user-has-authorized-permission-type-async", "true")
            .On("get-authorized-site-collection-by-permission-type-async", new long[] { 1, 2 })
            .On("get-subscription-summary-by-orgid-async", new { OrgId = 42, TotalSelfInstallSubscriptionQuantity = 10, TotalSelfInstallSubscriptionAvailableQuantity = 4 })
            .On("get-subscription-entity-state-summary-collection-by-orgid-async", new Dictionary<long, byte> { [11] = 0 })
            .On("get-subscription-entity-status-collection-by-orgid-async", new[] { new { EntityId = 11, SubscriptionName = "Basic", Imei = 356938035643809 } })
            .On("get-subscription-detail-collection-by-orgid-async", new[] { new { Id = 8, SubscriptionName = "Basic", SelfInstallSubscriptionQuantity = 10 } })
            .On("has-any-subscription-by-orgid-and-state-async", "true")
            .On("get-avl-collection-by-assetid-async", new { TripId = 501, PositionId = 9, IsAssetInTrip = true, Positions = new[] { new { Id = 9, AssetId = 11, LatLng = new { Latitude = 51.5, Longitude = -0.1 } } } });
        await host.SignInAsync();
        var canReadSites = CorePermissions.CAN_READ_SITES.Id;

        var granted = await host.Data.AuthorizeByPermissionIdsAndGroupAsync(new List<int> { canReadSites, 999 }, 9);
        Assert.True(granted[canReadSites]);
        // An id missing from the answer is reported as not granted.
        Assert.False(granted[999]);
        Assert.True(await host.Data.HasAuthorizedPermissionTypeAsync(canReadSites));
        Assert.Equal(new long[] { 1, 2 }, await host.Data.GetAuthorizedSiteCollectionByPermissionTypeAsync(canReadSites));

        Assert.Equal((10, 4), (await host.Data.GetSubscriptionSummaryByOrgIdAsync()) is var sum ? (sum.TotalSelfInstallSubscriptionQuantity, sum.TotalSelfInstallSubscriptionAvailableQuantity) : default);
        // The byte state the API returns for entity 11 reads back as Active.
        Assert.Equal(SubscriptionState.Active, (await host.Data.GetSubscriptionEntityStateSummaryCollectionByOrgIdAsync())[11]);
        Assert.Equal(11, Assert.Single(await host.Data.GetSubscriptionEntityStatusCollectionByOrgIdAsync()).EntityId);
        Assert.Equal("Basic", Assert.Single(await host.Data.GetSubscriptionDetailCollectionByOrgIdAsync()).SubscriptionName);
        Assert.True(await host.Data.HasAnySubscriptionByOrgIdAndStateAsync(SubscriptionState.Active));
        var track = await host.Data.GetAvlCollectionByAssetIdAsync(11, 500, 8, false);
        Assert.Equal((501L, 51.5), (track.TripId, Assert.Single(track.Positions).LatLng.Latitude));
    }
}

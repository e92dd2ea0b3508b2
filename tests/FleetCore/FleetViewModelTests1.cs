/*
 * Runs the fleet app's view models end to end against a separate fleet API process.
 * FleetApiProcess, one per test class, starts that process on a seed file rewritten to give one
 * harsh braking event two camera links. It serves those clips from a local listener that has only
 * the road clip. FleetAppTests points the app at the API, registers platform services that write
 * messages to a StringWriter, initialises and starts the App, and follows navigation through a
 * Screen. Each test signs in, moves through screens by running commands and checks view-model
 * state and the message text.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Linq;
using System.Windows.Input;
using Akavache;
using FleetPlatform;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Auth;
using TalsaTix.Fleet.Core;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using TalsaTix.Fleet.Common.Enums;
using TalsaTix.Fleet.Data.Settings;
using TalsaTix.Fleet.Language;
using Newtonsoft.Json;
using Tests.FleetData;
using Newtonsoft.Json.Linq;
using TalsaTix.Fleet.Common;
using TalsaTix.Fleet.Core.ViewModels;
using TalsaTix.Fleet.Core.ViewModels.Maps;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Enums;
using Xunit;
using Screen = FleetHost.Screen;

namespace Tests.FleetCore;

/// <summary>The fleet web API stand-in (FleetApi.dll) on a free 127.0.0.1 port for one test class, on its own seed: trip 7001's harsh braking
/// with a recorded video (two camera links on a clip server, the in-cab clip missing).</summary>
public sealed class FleetApiProcess : IAsyncLifetime
{
    /// <summary>
    /// Holds the rewritten seed file; deleted with its contents in DisposeAsync.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("fleetapi-").FullName;
    private readonly HttpListener _clips = new();
    private Process _api;
    public string Url { get; private set; }
    public string ClipsUrl { get; private set; }

    public async Task InitializeAsync()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        ClipsUrl = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _clips.Prefixes.Add(ClipsUrl);
        _clips.Start();
        // Paths ending road.mp4 get 200 and a short text body. Any other path, the in-cab clip
        // included, gets 404, which the video test expects to fail downloading.
        _ = Task.Run(async () =>
        {
            while (_clips.IsListening)
            {
                HttpListenerContext context;
                try { context = await _clips.GetContextAsync(); } catch { return; }
                context.Response.StatusCode = context.Request.Url!.AbsolutePath.EndsWith("road.mp4") ? 200 : 404;
                if (context.Response.StatusCode == 200) await context.Response.OutputStream.WriteAsync("road clip"u8.ToArray());
                context.Response.Close();
            }
        });

        // DateParseHandling.None keeps date strings as plain text, so they are written back
        // unchanged rather than reformatted.
        using var reader = new JsonTextReader(new StreamReader(Path.Combine(AppContext.BaseDirectory, "seed.json"))) { DateParseHandling = DateParseHandling.None };
        var seed = JObject.Load(reader);
        // First throws if the seed has no event 11 on asset 2001.
        var braking = seed["EventItems"]!.First(e => (string)e["EventId"] == "11" && (long)e["AssetId"] == 2001);
        braking["VideoId"] = "v-7001";
        braking["ProviderType"] = (int)CoreConstants.ProviderType.Cathexis;
        // One link per camera, VideoIndex following the order road then in-cab, each URL on the
        // clip listener.
        braking["TalsatixVisionLinks"] = JArray.FromObject(new[] { "road", "incab" }.Select((camera, i) =>
            new { Format = (int)CoreEnums.CathexisVideoFormat.Audio, Url = $"{ClipsUrl}cathexis.com/{camera}.mp4", VideoIndex = i }));
        var seedFile = Path.Combine(_folder, "seed.json");
        await File.WriteAllTextAsync(seedFile, seed.ToString());

        // DOTNET_HOST_PATH, when set, names the dotnet host running the tests; port 0 lets the API
        // pick a free port, which it prints on standard output.
        _api = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
            [Path.Combine(AppContext.BaseDirectory, "FleetApi.dll"), "--urls", "http://127.0.0.1:0", "--Seed", seedFile]) { RedirectStandardOutput = true })!;
        const string listening = "Now listening on: ";
        var line = "";
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        while (!line.Contains(listening)) line = await _api.StandardOutput.ReadLineAsync(timeout.Token) ?? throw new InvalidOperationException("fleet API stopped");
        Url = line[(line.IndexOf(listening) + listening.Length)..].Trim();
    }

    public Task DisposeAsync()
    {
        // Kill(true) ends the whole process tree.
        _api.Kill(true);
        _api.Dispose();
        _clips.Close();
        Directory.Delete(_folder, true);
        return Task.CompletedTask;
    }
}

/// <summary>
/// The fleet app on the platform stand-ins against the fleet API stand-in: App initialised and started as a host does,
/// the screen following navigation; whatever screens a test left open are closed after it.
/// </summary>
public abstract class FleetAppTests(FleetApiProcess api) : IAsyncLifetime
{
    /// <summary>
    /// A fresh folder per test instance, handed to the platform services.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("fleetvm-").FullName;
    /// <summary>
    /// Platform messages land here as text; tests check it for lines prefixed [error], [toast] and
    /// [alert].
    /// </summary>
    private readonly StringWriter _shown = new();
    protected IMvxNavigationService _nav;
    protected Screen _screen;

    public virtual async Task InitializeAsync()
    {
        // Process-wide, and set before Start so the app reads its server list from the API.
        Environment.SetEnvironmentVariable("TALSATIX_SERVER_LIST_URL", api.Url);
        // Clears cached data so nothing from an earlier test reaches this one.
        await BlobCache.InMemory.InvalidateAll();
        // Platform services are registered before the App initialises.
        new PlatformSettings { Folder = _folder, Output = _shown }.RegisterPlatformServices();
        var app = new TalsaTix.Fleet.Core.App();
        app.Initialize(new MvxLogProvider(NullLoggerFactory.Instance));
        _nav = Mvx.Resolve<IMvxNavigationService>();
        // Built before Start so the screen tracker sees the app's first navigation.
        _screen = new Screen(_nav);
        await app.Start();
    }

    public Task DisposeAsync()
    {
        // Closes the topmost screen first, down to the first one.
        foreach (var vm in _screen.Screens.Reverse()) _nav.Close(vm);
        return Task.CompletedTask;
    }

    protected string Shown => _shown.ToString();
    /// <summary>
    /// Polls a synchronous condition through FleetDataHost.WaitUntil, for view-model state that
    /// updates after a command returns.
    /// </summary>
    protected static Task Until(Func<bool> condition) => FleetDataHost.WaitUntil(() => Task.FromResult(condition()));
}

/// <summary>App on the platform stand-ins against the fleet API stand-in: each area's view model reached through navigation, its commands run.</summary>
[Collection("FleetData")]
public sealed class FleetViewModelTests1(FleetApiProcess api) : FleetAppTests(api), IClassFixture<FleetApiProcess>
{
    public override async Task InitializeAsync()
    {
        await base.InitializeAsync();
        // Waits for start-up navigation, so each test begins with the login screen on top.
        await _screen.SettleAsync();
    }

    private Task SignInAsync() => _screen.SignInAsync("admin@kestrel.example", "Fleet#2025", null);
    private T Top<T>() => Assert.IsType<T>(_screen.Top);
    /// <summary>
    /// The cast throws unless the command is an MvvmCross async command, whose ExecuteAsync is
    /// awaited.
    /// </summary>
    private Task Run(ICommand command) => _screen.DoAsync(() => ((IMvxAsyncCommand)command).ExecuteAsync());
    private Task Run<T>(ICommand command, T parameter) => _screen.DoAsync(() => ((IMvxAsyncCommand<T>)command).ExecuteAsync(parameter));
    private Task Open<TViewModel, TParameter>(TParameter parameter) where TViewModel : IMvxViewModel<TParameter>
        => _screen.DoAsync(() => _nav.Navigate<TViewModel, TParameter>(parameter));

    // ---- Sign in and forgot password ----

    private async Task<LoginViewModel> PickServerAndTryAsync(string password)
    {
        var login = Top<LoginViewModel>();
        await Run(login.ServersCommand);
        var servers = Top<LoginServersViewModel>();
        // Saves the server marked default, which returns to login with LOCAL#LIGHT chosen.
        await Run(servers.SaveServerCommand, servers.Servers.Single(s => s.ServerEnvironment.IsDefault));
        Assert.Equal("LOCAL#LIGHT", login.SelectedServer.Name);
        // The name is typed with surrounding spaces; the stored name and the forgot-password form
        // both come out without them.
        login.UserName = " admin@kestrel.example ";
        login.Password = password;
        await Run(login.LoginCommand);
        return login;
    }

    [Fact]
    public async Task SignInRefusesMissingAndWrongPasswordThenOpensFleetOverview()
    {
        var login = await PickServerAndTryAsync("");
        // An empty password is refused with an error message.
        Assert.Contains($"[error] {LanguageResolver.LoginNoPasswordError}", Shown);
        login.Password = "wrong";
        await Run(login.LoginCommand);
        Assert.Contains($"[error] {LanguageResolver.InvalidCredentials}", Shown);
        // A refused sign-in keeps the login screen on top with its widget shown.
        Assert.Same(login, _screen.Top);
        Assert.True(login.IsWidgetVisible);

        login.Password = "Fleet#2025";
        await Run(login.LoginCommand);
        Top<FleetOverviewViewModel>();
        // The trimmed name and the chosen server are saved in the user settings.
        Assert.Equal(("admin@kestrel.example", "LOCAL#LIGHT"), (Mvx.Resolve<IUserSettings>().Username, Mvx.Resolve<IUserSettings>().CurrentServer.Name));
    }

    [Fact]
    public async Task ForgotPasswordAfterFailedSignInStartsWithTheNameRequiresItAndSendsTheMail()
    {
        var login = await PickServerAndTryAsync("wrong");
        await Run(login.ForgotPasswordCommand);
        var forgot = Top<ForgotPasswordViewModel>();
        // The form starts with the name from the failed sign-in, without its spaces.
        Assert.Equal("admin@kestrel.example", forgot.UserName);

        // A name of only spaces counts as missing: the error is keyed by the property name and the
        // form stays open.
        forgot.UserName = "  ";
        await Run(forgot.SendEmailCommand);
        Assert.Equal(LanguageResolver.FieldRequired, forgot.Errors[nameof(forgot.UserName)].Message);
        Assert.Same(forgot, _screen.Top);

        forgot.UserName = "admin@kestrel.example";
        await Run(forgot.SendEmailCommand);
        // Sending shows an alert naming the address, then returns to login.
        Assert.Contains($"[alert] {LanguageResolver.ForgotPasswordSuccessTitle}: {string.Format(LanguageResolver.ForgotPasswordSuccessMessage, "admin@kestrel.example")}", Shown);
        Assert.Same(login, _screen.Top);
    }

    // ---- Organisation, site, asset, driver and event selection ----

    [Fact]
    public async Task SelectionsSaveAssetDriverEventAndSiteChoicesAndRefuseAssetsWithoutASite()
    {
        await SignInAsync();
        await Open<SelectionsViewModel, ViewModelState>(ViewModelState.View);
        var hub = Top<SelectionsViewModel>();
        SelectionOptionViewModel Option(SelectionOptionViewModel.OptionType type) => hub.SelectionOptions.Single(o => o.Option == type);
        var organisations = Mvx.Resolve<IOrganisationManager>();
        // The hub's organisation row shows the signed-in organisation's name.
        Assert.Equal("KESTREL LOGISTICS", Option(SelectionOptionViewModel.OptionType.Organisation).OptionDetail);

        await Run(hub.ItemSelectedCommand, Option(SelectionOptionViewModel.OptionType.Asset));
        var assets = Top<AssetsViewModel>();
        // The asset list loads after the screen opens, so the test waits for all five and for
        // loading to end.
        await Until(() => assets.AssetList?.Count == 5 && !assets.IsLoading);
        // Toggling Truck 01 leaves three assets selected; saving returns to the hub, and the
        // organisation manager reports the same three.
        assets.SelectedCommand.Execute(assets.AssetList.Single(a => a.Name == "Truck 01"));
        Assert.EndsWith(" 3", assets.SelectedCount);
        await Run(assets.SaveCommand);
        Assert.Same(hub, _screen.Top);
        Assert.Equal(3, await organisations.GetSelectedAssetCount());

        await Run(hub.ItemSelectedCommand, Option(SelectionOptionViewModel.OptionType.Driver));
        var drivers = Top<DriversViewModel>();
        drivers.SelectedCommand.Execute(drivers.DriverList.Single(d => d.Name == "Dana Reyes"));
        Assert.EndsWith(" 3", drivers.SelectedCount);
        await Run(drivers.SaveCommand);
        Assert.Equal(3, await organisations.GetSelectedDriverCount());

        await Run(hub.ItemSelectedCommand, Option(SelectionOptionViewModel.OptionType.Event));
        var events = Top<EventsViewModel>();
        var allEvents = events.EventList.Single(e => e.AllOption);
        // The all option is toggled only when it is off, so every event ends up selected whatever
        // the stored choice was.
        if (!allEvents.Selected) events.SelectedCommand.Execute(allEvents);
        Assert.All(events.EventList, e => Assert.True(e.Selected));
        // Two events are then turned off, and the saved count is three.
        foreach (var name in new[] { "Speeding", "Harsh braking" }) events.SelectedCommand.Execute(events.EventList.Single(e => e.Name == name));
        await Run(events.SaveCommand);
        Assert.Equal(3, await Mvx.Resolve<IEventManager>().GetSelectedEventsCount());
        // The hub's event row updates after the save, so the test polls for the formatted count.
        await Until(() => Option(SelectionOptionViewModel.OptionType.Event).OptionDetail == string.Format(LanguageResolver.SelectedEventsLabel, 3));

        await Run(hub.ItemSelectedCommand, Option(SelectionOptionViewModel.OptionType.Site));
        var sites = Top<SitesViewModel>();
        // The all option starts on; toggling it clears every site, and the count for 101 becomes
        // zero.
        var all = sites.SiteList.Single(s => s.AllOption);
        Assert.True(all.Selected);
        sites.SelectedCommand.Execute(all);
        await Run(sites.SaveCommand);
        Assert.Equal(0, await organisations.GetSelectedSiteCount(101));
        await Until(() => Option(SelectionOptionViewModel.OptionType.Site).OptionDetail == LanguageResolver.NoneSelectedLabel);
        // With no site selected the asset option refuses to open: a toast names the problem and
        // the hub stays on top.
        await Run(hub.ItemSelectedCommand, Option(SelectionOptionViewModel.OptionType.Asset));
        Assert.Contains($"[toast] {LanguageResolver.SiteNotSelected}", Shown);
        Assert.Same(hub, _screen.Top);
    }

    // ---- Fleet overview ----

    [Fact]
    public async Task FleetOverviewListsSelectedAssetsWithLatestPositionFiltersAndSwitchesToDrivers()
    {
        await SignInAsync();
        var overview = Top<FleetOverviewViewModel>();
        // Overview rows are named with the registration in brackets and listed by name.
        Assert.Equal(new[] { "Car 01 (KL23 KLM)", "Truck 01 (KL19 GHJ)", "Van 01 (KL21 ABC)", "Van 02 (KL21 DEF)" }, overview.AllList.Select(f => f.Name));
        var van = overview.AllList.Single(f => f.Name.StartsWith("Van 01"));
        // Position, address and associated driver are fetched on demand for each row.
        await van.FetchPosition();
        Assert.Equal((true, 52.52, "North Depot", "Alex Marsh (E1001)"), (van.HasPosition, van.Location.Latitude, van.Address, van.AssociatedName));

        // Search matches the registration regardless of case: kl19 finds only Truck 01.
        overview.SearchString = "kl19";
        Assert.StartsWith("Truck 01", Assert.Single(overview.FilteredList).Name);

        overview.DriversCommand.Execute();
        // The driver list loads in the background, so the test waits until every row is a driver
        // and loading has ended.
        await Until(() => overview.AllList.All(f => f.IsDriver) && !overview.IsLoading);
        Assert.Equal(new[] { "Alex Marsh", "Bea Collins", "Chris Doyle", "Dana Reyes" }, overview.AllList.Select(f => f.Name.Split(" (")[0]));
    }

    [Fact]
    public async Task MapPinLabelOfAVehicleShowsItsOwnFleetNumberAndRegistrationEachSeparated()
    {
        await SignInAsync();
        // Labels are chosen in the order registration, fleet number, name, yet the pin shows name,
        // then fleet number, then registration, joined by " - ".
        Mvx.Resolve<IUserSettings>().SelectedMapLabels = new List<AssetsLabelsOptions> { AssetsLabelsOptions.Registration, AssetsLabelsOptions.FleetNo, AssetsLabelsOptions.Name };
        var van = Top<FleetOverviewViewModel>().AllList.Single(f => f.Name.StartsWith("Van 01"));
        Assert.Equal($"{van.Name} - V01 - KL21 ABC", van.MapPinLabel);
    }

    // ---- Asset and driver detail: trips, costs and fuel ----

    [Fact]
    public async Task AssetDetailShowsTripsCostsAndFuelNewestFirstWithDefaultDriverAndOpensTheDriver()
    {
        await SignInAsync();
        var overview = Top<FleetOverviewViewModel>();
        await Run(overview.FavouriteSelectedCommand, overview.AllList.Single(f => f.Name.StartsWith("Van 01")));
        var asset = Top<FavouriteDetailViewModel>();
        await Until(() => asset.Trips?.Count > 0 && !asset.IsLoading && asset.AssociatedNameLabel != null);
        // ShowMore loads the older rows, so trips, a cost and a fuel purchase appear together,
        // newest first.
        await Run(asset.ShowMoreCommand);
        Assert.Equal(new[] { "T7008", "T7007", "T7002", "C6001", "T7001", "F6101" }, asset.Trips.Select(Key));
        Assert.Equal(("Alex Marsh", "1 (E1001)"), (asset.AssociatedNameLabel, asset.AssociatedName));

        // Opening the associated driver pushes a second detail screen, this one for the driver.
        await Run(asset.AssociatedSelectedCommand, asset.Favourite);
        var driver = Top<FavouriteDetailViewModel>();
        Assert.NotSame(asset, driver);
        await Until(() => driver.Trips?.Count > 0 && !driver.IsLoading && driver.AssociatedNameLabel != null);
        Assert.True(driver.Favourite.IsDriver);
        // The driver's detail lists the same trips but no cost or fuel rows, and offers no way to
        // open the asset.
        Assert.Equal(new[] { "T7008", "T7007", "T7002", "T7001" }, driver.Trips.Select(Key));
        Assert.False(driver.CanNavigateToAsset);
    }

    private async Task<FavouriteDetailViewModel> OpenVan01Async()
    {
        await SignInAsync();
        var overview = Top<FleetOverviewViewModel>();
        await Run(overview.FavouriteSelectedCommand, overview.AllList.Single(f => f.Name.StartsWith("Van 01")));
        var detail = Top<FavouriteDetailViewModel>();
        await Until(() => detail.Trips?.Count > 0 && !detail.IsLoading);
        return detail;
    }

    /// <summary>
    /// Single throws when the id is missing or repeated in the loaded rows.
    /// </summary>
    private static TripViewModel Trip(FavouriteDetailViewModel detail, long id) => detail.Trips.OfType<TripViewModel>().Single(t => t.TripId == id);

    // ---- Trip drill-down and trip edit ----

    [Fact]
    public async Task TripDrillDownListsSubTripsAndEventsAndEditSavesClassificationAndComments()
    {
        var detail = await OpenVan01Async();
        // This command runs through plain Execute, so the screen is settled afterwards before the
        // top is read.
        Trip(detail, 7007).ShowSubTripsCommand.Execute(null);
        await _screen.SettleAsync();
        var subTrips = Top<SubTripsViewModel>();
        Assert.Equal(new[] { 70071, 70072 }, subTrips.SubTripList.Select(t => t.SubTripId));
        await _screen.BackAsync();

        var trip = Trip(detail, 7001);
        await Run(trip.ShowEventsCommand);
        var events = Top<TripEventsViewModel>();
        Assert.Equal("Harsh braking", Assert.Single(events.TripEventList).Description);
        await _screen.BackAsync();

        Assert.True(trip.HasEditPermission);
        await Run(trip.EditTripCommand);
        var edit = Top<EditTripViewModel>();
        // Save stays disabled until something changes.
        Assert.False(edit.SaveCommand.CanExecute(null));
        await Run(edit.TripClassificationCommand);
        var picker = Top<TripClassificationSelectionViewModel>();
        // Picking a classification closes the picker by itself and returns to the edit screen.
        picker.SelectedItem = picker.TripClassificationList.Single(c => c.Name == "Private");
        await _screen.SettleAsync();
        Assert.Same(edit, _screen.Top);
        edit.Comments = "Site visit";
        await Run(edit.SaveCommand);
        // Saving shows a toast, returns to the detail and updates the trip row in place.
        Assert.Contains($"[toast] {LanguageResolver.SaveTripSuccess}", Shown);
        Assert.Same(detail, _screen.Top);
        Assert.Equal(("Private", "Site visit"), (Trip(detail, 7001).Classification?.Name, Trip(detail, 7001).Comments));

        // A refresh reloads from the API, and the saved values are still there.
        await _screen.DoAsync(() => ((IMvxAsyncCommand)detail.RefreshCommand).ExecuteAsync());
        Assert.Equal(("Private", "Site visit"), (Trip(detail, 7001).Classification?.Name, Trip(detail, 7001).Comments));
    }

    [Fact]
    public async Task SubTripsShownOneAfterTheOtherOnOneMapShowOnlyTheirOwnStartAndEnd()
    {
        var detail = await OpenVan01Async();
        Trip(detail, 7007).ShowSubTripsCommand.Execute(null);
        await _screen.SettleAsync();
        var subTrips = Top<SubTripsViewModel>().SubTripList;
        MapParameter shown = null;
        // The details command publishes its map as a MapRefreshMessage; the subscription lasts
        // only for this command, so shown keeps that parameter.
        using (Mvx.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Subscribe<MapRefreshMessage>(m => shown = m.Sender as MapParameter))
            await Run(subTrips[0].ShowDetailsCommand);
        var map = await MapAsync(shown);
        // The second sub-trip's details go to the map already open, which then holds only that
        // sub-trip's start and end.
        await Run(subTrips[1].ShowDetailsCommand);
        await _screen.SettleAsync();
        Assert.Equal(new[] { 52.552, 52.56 }, map.ContextViewModel.MapSource.OfType<PositionViewModel>().Select(p => p.Location.Latitude));
    }

    // ---- Maps ----

    private async Task<MapViewModel> MapAsync(MapParameter parameter)
    {
        await Open<MapViewModel, MapParameter>(parameter);
        var map = Top<MapViewModel>();
        // Returns once the map has pins or an error message has been shown, so a failing load also
        // ends the wait.
        await Until(() => map.ContextViewModel?.MapSource?.Count > 0 || Shown.Contains("[error]"));
        return map;
    }

    [Fact]
    public async Task MapTabShowsTheSelectedFavouritesAndATripShownOnTheMapHasItsStartAndEnd()
    {
        await SignInAsync();
        // The tab router belongs to the single navigation view model on the screen stack.
        var tabs = _screen.Screens.OfType<TalsaTix.Fleet.Core.ViewModels.Navigation.NavigationViewModel>().Single().TabsRouter;
        await _screen.DoAsync(() => tabs.SelectTabWithNavigationCommand.ExecuteAsync(TalsaTix.Fleet.Core.Routers.TabRoute.Map));
        var map = Top<MapViewModel>();
        await Until(() => map.ContextViewModel?.MapSource?.Count > 0);
        Assert.IsType<FavouritesMapViewModel>(map.ContextViewModel);
        // Van 01 shares its place with Van 02: the map page's overlap report puts both in one cluster.
        var pins = map.ContextViewModel.MapSource;
        // Pins may be single favourites or clusters, so cluster members are flattened before the
        // name is looked for.
        Assert.Contains("Van 01 (KL21 ABC)", pins.OfType<FavouriteViewModel>().Concat(pins.OfType<ClusterViewModel>().SelectMany(c => c.ClusteredAnnotations)).Select(f => f.Name));

        // A trip's "show on map" publishes its map (a phone's map tab takes it); off phones it opens the map screen with it.
        await _screen.DoAsync(() => tabs.SelectTabWithNavigationCommand.ExecuteAsync(TalsaTix.Fleet.Core.Routers.TabRoute.FleetOverview));
        var overview = Top<FleetOverviewViewModel>();
        await Run(overview.FavouriteSelectedCommand, overview.AllList.Single(f => f.Name.StartsWith("Van 01")));
        var detail = Top<FavouriteDetailViewModel>();
        await Until(() => detail.Trips?.Count > 0 && !detail.IsLoading);
        MapParameter shown = null;
        using (Mvx.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Subscribe<MapRefreshMessage>(m => shown = m.Sender as MapParameter))
            await Run(Trip(detail, 7001).ShowDetailsCommand);
        var tripMap = await MapAsync(shown);
        // A trip's map holds exactly its start and end positions.
        var trip = Assert.IsType<TripMapViewModel>(tripMap.ContextViewModel);
        Assert.Equal(new[] { MapTripOption.Start, MapTripOption.End },
            trip.MapSource.OfType<PositionViewModel>().Select(p => p.MapTripOption));
    }

    [Fact]
    public async Task EventMapShowsTheNotifiedEventAtItsPositionAndReportsAnUnknownNotification()
    {
        await SignInAsync();
        // Notification n-1 gives a single event, selected and at its position.
        var map = await MapAsync(new MapParameter { MapContentType = MapContentType.EventMap, NotificationId = "n-1" });
        var context = Assert.IsType<EventMapViewModel>(map.ContextViewModel);
        var shown = Assert.Single(context.MapSource.OfType<TripEventViewModel>());
        Assert.Equal(("Over revving", 52.544, true), (shown.Description, shown.Location.Latitude, shown.IsSelected));
        Assert.Same(shown, context.SelectedEvent);

        // An unknown notification shows the event fetch error.
        await MapAsync(new MapParameter { MapContentType = MapContentType.EventMap, NotificationId = "n-404" });
        Assert.Contains($"[error] {LanguageResolver.EventFetchError}", Shown);
    }

    // ---- Event videos ----

    [Fact]
    public async Task EventVideosNameTheCamerasPlayAndSaveAClipAndReportOneThatCannotBeDownloaded()
    {
        var detail = await OpenVan01Async();
        var trip = Trip(detail, 7001);
        await Run(trip.ShowEventsCommand);
        var events = Top<TripEventsViewModel>();
        var braking = Assert.Single(events.TripEventList);
        // The braking event carries the video added to the seed.
        Assert.True(braking.HasVideo);
        await Run(braking.ShowMediaCommand);
        await _screen.SettleAsync();
        var videos = Top<EventVideosViewModel>();
        // Cameras are named from the links in their index order, road first.
        Assert.Equal(new[] { LanguageResolver.Road, LanguageResolver.InCab }, videos.VideosList.Select(v => v.CameraType));
        var road = videos.VideosList[0];
        Assert.Equal($"{api.ClipsUrl}cathexis.com/road.mp4", road.Url);

        // Saving the road clip writes the listener's body to VideoPath and shows the downloaded
        // toast.
        await Run(road.SaveVideoCommand);
        Assert.Contains($"[toast] {LanguageResolver.VideoDownloaded}", Shown);
        Assert.Equal("road clip", await File.ReadAllTextAsync(videos.VideoPath));
        // The in-cab link gets 404 from the listener, which shows the not-downloaded toast.
        await Run(videos.VideosList[1].SaveVideoCommand);
        Assert.Contains($"[toast] {LanguageResolver.VideoNotDownloaded}", Shown);

        await Run(road.PlayVideoCommand);
        // Playing opens the player with the clip's URL.
        Assert.Equal(road.Url, Top<PlayVideoViewModel>().VideoUrl);
    }

    /// <summary>
    /// Gives each timeline row a type letter and its id, such as T7001 for trip 7001, so mixed
    /// lists compare as strings; any other row type falls back to its type name.
    /// </summary>
    private static string Key(ITripDataModel row) => row switch
    {
        TripViewModel t => $"T{t.TripId}",
        CostViewModel c => $"C{c.Id}",
        FuelPurchaseItemViewModel f => $"F{f.Id}",
        _ => row.GetType().Name,
    };
}

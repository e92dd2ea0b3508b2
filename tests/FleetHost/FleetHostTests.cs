/*
 * Drives the whole app end to end. The fleet API runs as a child process on a port it picks, and
 * the test reads its console until the listening address appears, then hands that address to the
 * app through an environment variable. The single test registers the platform services in a temp
 * folder, starts the app, signs in, switches organisation through the Selections screens, opens a
 * vehicle, saves a fuel purchase and reads it back. Commands run through Screen, and WaitFor polls
 * view-model lists that fill asynchronously.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using FleetPlatform;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MenuItem = TalsaTix.Fleet.Common.MenuItem;
using TalsaTix.Fleet.Core;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Favourites;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Core.ViewModels.Navigation;
using TalsaTix.Fleet.Core.ViewModels.Selections;
using Xunit;
using Screen = FleetHost.Screen;

namespace Tests.FleetHost;

/// <summary>
/// The server-list environment variable and the Mvx container are process-wide, so these tests must
/// not overlap.
/// </summary>
[CollectionDefinition("FleetHost", DisableParallelization = true)]
public class FleetHostCollection { }

/// <summary>App on the platform stand-ins against the fleet web API stand-in (a child process on a free 127.0.0.1 port).</summary>
[Collection("FleetHost")]
public sealed class FleetHostTests : IAsyncLifetime
{
    private readonly string _folder = Directory.CreateTempSubdirectory("fleethost-").FullName;
    private Process _api;
    private Screen _screen;

    // The stand-in's own seed: the test output's seed.json may be another stand-in's (both are copied there).
    private static string Seed([CallerFilePath] string source = "") => Path.Combine(Path.GetDirectoryName(source)!, "..", "..", "stubs", "FleetApi", "seed.json");

    /// <summary>
    /// xUnit runs this before the test, so the server address is set before the app starts.
    /// </summary>
    public async Task InitializeAsync()
    {
        // DOTNET_HOST_PATH names the dotnet executable running the tests when set; otherwise
        // "dotnet" is looked up on PATH. Port 0 lets the server choose a free port.
        _api = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
            [Path.Combine(AppContext.BaseDirectory, "FleetApi.dll"), "--urls", "http://127.0.0.1:0", "--Seed", Seed()]) { RedirectStandardOutput = true })!;
        const string listening = "Now listening on: ";
        var line = "";
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        while (!line.Contains(listening)) line = await _api.StandardOutput.ReadLineAsync(timeout.Token) ?? throw new InvalidOperationException("fleet API stopped");
        Environment.SetEnvironmentVariable("TALSATIX_SERVER_LIST_URL", line[(line.IndexOf(listening) + listening.Length)..].Trim());
    }

    public Task DisposeAsync()
    {
        // Killing the whole process tree also ends any children the server started.
        _api.Kill(true);
        _api.Dispose();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The cast exposes ExecuteAsync so the test can await the command; a command that is not an
    /// IMvxAsyncCommand throws InvalidCastException here.
    /// </summary>
    private Task Run(ICommand command) => _screen.DoAsync(() => ((IMvxAsyncCommand)command).ExecuteAsync());
    private Task Run<T>(ICommand command, T parameter) => _screen.DoAsync(() => ((IMvxAsyncCommand<T>)command).ExecuteAsync(parameter));

    private static async Task<T> WaitFor<T>(Func<T> find) where T : class
    {
        // Polls every 50 ms for up to 10 s and returns the first non-null result.
        for (var end = DateTime.UtcNow.AddSeconds(10); DateTime.UtcNow < end; await Task.Delay(50))
            if (find() is { } found) return found;
        // After the deadline find runs once more, and a null result fails the assertion.
        return Assert.IsAssignableFrom<T>(find());
    }

    [Fact]
    public async Task SignsInPicksOrganisationOpensAssetTripsSavesFuelPurchaseAndReadsItBack()
    {
        // Platform services must be registered before the app's Initialize resolves them.
        new PlatformSettings { Folder = _folder, Output = new StringWriter() }.RegisterPlatformServices();
        var app = new TalsaTix.Fleet.Core.App();
        app.Initialize(new MvxLogProvider(NullLoggerFactory.Instance));
        // The Screen is built on the navigation service before Start runs.
        _screen = new Screen(Mvx.Resolve<IMvxNavigationService>());
        await app.Start();
        await _screen.SignInAsync("admin@kestrel.example", "Fleet#2025", null);
        var overview = Assert.IsType<FleetOverviewViewModel>(_screen.Top);

        var menu = _screen.Screens.OfType<NavigationViewModel>().Single().OverflowMenuItems;
        await Run(menu.Single(m => m.MenuItem == MenuItem.Selections).ItemSelectedCommand);
        var selections = Assert.IsType<SelectionsViewModel>(_screen.Top);
        await Run(selections.ItemSelectedCommand, selections.SelectionOptions.Single(o => o.Option == SelectionOptionViewModel.OptionType.Organisation));
        var organisations = Assert.IsType<OrganisationsViewModel>(_screen.Top);
        await Run(organisations.SelectAndBackCommand, organisations.OrgList.Single(o => o.Name == "Kestrel Logistics"));
        // SelectAndBackCommand returns to the same Selections view model.
        Assert.Same(selections, _screen.Top);
        await Run(selections.SaveCommand);
        Assert.Equal(101, (await Mvx.Resolve<IOrganisationManager>().LoadSelectedOrganisation()).Id);
        await Run(overview.RefreshCommand);

        // The list fills after the refresh completes, hence the wait.
        await Run(overview.FavouriteSelectedCommand, await WaitFor(() => overview.AllList.FirstOrDefault(f => f.Name.StartsWith("Van 01"))));
        var detail = Assert.IsType<FavouriteDetailViewModel>(_screen.Top);
        await WaitFor(() => detail.Trips.OfType<TripViewModel>().FirstOrDefault());
        // The fuel items already shown are recorded so the new purchase can be told apart after
        // the refresh.
        var seenFuel = detail.Trips.OfType<FuelPurchaseItemViewModel>().Select(f => f.Id).ToList();

        await Run(detail.FuelCommand);
        var fuel = Assert.IsType<FuelPurchaseViewModel>(_screen.Top);
        fuel.TransactionCurrencyValue = "55.2";
        fuel.VolumeString = "40.5";
        fuel.OdometerValue = "12345";
        await Run(fuel.SaveCommand);
        // Saving closes the fuel screen and returns to the vehicle detail.
        Assert.Same(detail, _screen.Top);

        await Run(detail.RefreshCommand);
        // Stays null until exactly one new item appears; two new items would make SingleOrDefault
        // throw.
        var saved = await WaitFor(() => detail.Trips.OfType<FuelPurchaseItemViewModel>().SingleOrDefault(f => !seenFuel.Contains(f.Id)));
        await Run(saved.EditFuelCommand);
        var readBack = Assert.IsType<FuelPurchaseViewModel>(_screen.Top);
        Assert.Equal((saved.Id, "55.2", "40.5", "12345"), (readBack.Id, readBack.TransactionCurrencyValue, readBack.VolumeString, readBack.OdometerValue));
    }
}

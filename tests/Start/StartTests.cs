using System.Diagnostics;
using Android.Accounts;
using AndroidHost;
using Microsoft.Extensions.DependencyInjection;
using ValroLio.Mobile.Authentication.Pages;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Pages;
using Xunit;

namespace Tests.Start;

[CollectionDefinition("Start", DisableParallelization = true)]
public class StartCollection { }

/// <summary>The app started on the Android host against the servers stand-in (a child process on a free 127.0.0.1 port).</summary>
[Collection("Start")]
public sealed class StartTests : IAsyncLifetime
{
    private readonly string _folder = Directory.CreateTempSubdirectory("start-").FullName;
    private Process _servers;
    private string _url;

    public async Task InitializeAsync()
    {
        _servers = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
            [Path.Combine(AppContext.BaseDirectory, "Servers.dll"), "--urls", "http://127.0.0.1:0"]) { RedirectStandardOutput = true })!;
        const string listening = "Now listening on: ";
        var line = "";
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        while (!line.Contains(listening)) line = await _servers.StandardOutput.ReadLineAsync(timeout.Token) ?? throw new InvalidOperationException("servers stopped");
        _url = line[(line.IndexOf(listening) + listening.Length)..].Trim();
        // A phone where no app of the suite has signed in yet (the account store is the device's, shared by the run).
        var accounts = AccountManager.Get(null);
        foreach (var account in accounts.GetAccountsByType("jaldeno.sollazo"))
            foreach (var key in new[] { "GlobalSignedIn", "CurrentAccountId", "CurrentOrgId" }) accounts.SetUserData(account, key, null);
    }

    public Task DisposeAsync()
    {
        _servers.Kill(true);
        _servers.Dispose();
        return Task.CompletedTask;
    }

    private static int Number(Host.Snapshot shown, string text) => shown.Items.ToList().FindIndex(i => i.Text == text) + 1;

    [Fact]
    public async Task DriverSignsInChoosesOrganisationLandsOnDashboardWithItsDataAndBackQuits()
    {
        await using var host = await Host.StartAsync(new HostSettings(_folder, _url, "a0000000-0000-4000-8000-000000000001", "Alex Sample", null, null));

        var signIn = await host.SettleAsync(s => s.Page is SignInPage && Number(s, "[Sign in]") > 0);
        Assert.Null(await host.RunAsync($"tap {Number(signIn, "[Sign in]")}"));
        var accounts = await host.SettleAsync(s => s.Page is AccountSelectionPage && Number(s, "- Ridgeway Freight") > 0);
        Assert.Null(await host.RunAsync($"tap {Number(accounts, "- Harbour Haulage")}"));
        var confirm = await host.SettleAsync(s => Number(s, "[Done]") > 0);
        Assert.Null(await host.RunAsync($"tap {Number(confirm, "[Done]")}"));
        var dashboard = await host.SettleAsync(s => s.Page is DashboardPage);
        Assert.IsType<DashboardPage>(dashboard.Page);

        // J2: the organisation's vehicles and trailers were downloaded into the app's store.
        var store = host.Services.GetRequiredService<IApplicationStore>();
        for (var end = DateTime.UtcNow.AddSeconds(15); (await store.Vehicles.SelectByOrganisationAsync(101)).Count < 3 && DateTime.UtcNow < end;) await Task.Delay(100);
        Assert.Equal(["HH-101-AA", "HH-102-AB", "HH-103-AC"], (await store.Vehicles.SelectByOrganisationAsync(101)).Select(v => v.RegistrationNumber).Order());
        Assert.Equal(2, (await store.Trailers.SelectByOrganisationAsync(101)).Count);

        // Back on the dashboard (MainActivity's own callback) quits the app.
        Assert.Null(await host.RunAsync("back"));
        Assert.True(host.Finished);
    }
}

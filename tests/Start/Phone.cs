using System.Diagnostics;
using Android.Accounts;
using AndroidHost;
using ValroLio.Mobile.Authentication.Pages;
using ValroLio.VehicleInspection.Mobile.Pages;
using Xunit;

namespace Tests.Start;

[CollectionDefinition("Start", DisableParallelization = true)]
public class StartCollection { }

/// <summary>
/// A driver's phone for one test: the servers stand-in as a child process on a free 127.0.0.1 port, and the app
/// started on the Android host in a folder of its own. Pages are read and used by their text, as a driver would.
/// </summary>
public sealed class Phone : IAsyncDisposable
{
    public const string Driver = "a0000000-0000-4000-8000-000000000001";

    private Process _servers;

    public Host Host { get; private set; }
    public string Url { get; private set; }
    public string Folder { get; } = Directory.CreateTempSubdirectory("phone-").FullName;
    public HttpClient Api { get; private set; }

    /// <summary>Starts the servers and the app; pickFile is the file the media picker hands back.</summary>
    public static async Task<Phone> StartAsync(string pickFile = null)
    {
        var phone = new Phone();
        phone._servers = Process.Start(new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet",
            [Path.Combine(AppContext.BaseDirectory, "Servers.dll"), "--urls", "http://127.0.0.1:0"]) { RedirectStandardOutput = true })!;
        const string listening = "Now listening on: ";
        var line = "";
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
        while (!line.Contains(listening)) line = await phone._servers.StandardOutput.ReadLineAsync(timeout.Token) ?? throw new InvalidOperationException("servers stopped");
        phone.Url = line[(line.IndexOf(listening) + listening.Length)..].Trim();
        phone.Api = new HttpClient { BaseAddress = new Uri(phone.Url.TrimEnd('/') + "/") };
        // A phone where no app of the suite has signed in yet (the account store is the device's, shared by the run).
        var accounts = AccountManager.Get(null);
        foreach (var account in accounts.GetAccountsByType("jaldeno.sollazo"))
            foreach (var key in new[] { "GlobalSignedIn", "CurrentAccountId", "CurrentOrgId" }) accounts.SetUserData(account, key, null);
        // A new process starts on the dashboard's Home tab; this one is shared by the run's phones.
        ValroLio.VehicleInspection.Mobile.Constants.TabViewNavigationState.IsHistoryPageVisible = false;
        phone.Host = await Host.StartAsync(new HostSettings(phone.Folder, phone.Url, Driver, "Alex Sample", null, pickFile));
        return phone;
    }

    /// <summary>Starts, signs in, chooses Harbour Haulage and waits for the dashboard.</summary>
    public static async Task<Phone> OnDashboardAsync(string pickFile = null)
    {
        var phone = await StartAsync(pickFile);
        await phone.TapAsync("[Sign in]", s => s.Page is SignInPage);
        await phone.TapAsync("- Harbour Haulage", s => s.Page is AccountSelectionPage);
        await phone.TapAsync("[Done]");
        await phone.SettleAsync(s => s.Page is DashboardPage);
        return phone;
    }

    /// <summary>The number of the first item whose text is (or, with a trailing *, starts with) text; 0 if none.</summary>
    public static int Number(Host.Snapshot shown, string text) => shown.Items.ToList().FindIndex(i =>
        text.EndsWith('*') ? i.Text.StartsWith(text[..^1], StringComparison.Ordinal) : i.Text == text) + 1;

    /// <summary>Waits until the page shows what is awaited, then returns it; fails the test if it never does.</summary>
    public async Task<Host.Snapshot> SettleAsync(Func<Host.Snapshot, bool> until, int maxMs = 30000)
    {
        var shown = await Host.SettleAsync(until, maxMs: maxMs);
        Assert.True(until(shown), "the page did not show what was awaited:\n" + shown.Text);
        return shown;
    }

    /// <summary>Waits for an item with this text (and the page awaited, if given), then taps it.</summary>
    public async Task<Host.Snapshot> TapAsync(string text, Func<Host.Snapshot, bool> until = null)
    {
        var shown = await SettleAsync(s => Number(s, text) > 0 && (until == null || until(s)));
        Assert.Null(await Host.RunAsync($"tap {Number(shown, text)}"));
        return shown;
    }

    /// <summary>Waits for an item with this text, then types value into it.</summary>
    public async Task TypeAsync(string text, string value)
    {
        var shown = await SettleAsync(s => Number(s, text) > 0);
        Assert.Null(await Host.RunAsync($"type {Number(shown, text)} {value}"));
    }

    public async ValueTask DisposeAsync()
    {
        if (Host != null) await Host.DisposeAsync();
        // As the app's process ending would: its sync service and pages hear no more messages.
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
        Api?.Dispose();
        _servers.Kill(true);
        _servers.Dispose();
    }
}

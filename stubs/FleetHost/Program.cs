// Stands in for the fleet app's start and views: the platform setup, App, sign-in with the configured account, then the
// view model on top printed as text after each typed command (list [List N], run N [arg], pick List N, set Name value,
// tab Name, bar N M (a dashboard bar tap), back, quit). As on the phone, all of it runs on a main thread with a synchronization context.
using System.Diagnostics;
using System.Globalization;
using FleetHost;
using FleetPlatform;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using Nito.AsyncEx;
using TalsaTix.Fleet.Core;

AsyncContext.Run(async () =>
{
    CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-GB");
    Trace.Listeners.Add(new ConsoleTraceListener(true));
    PlatformSettings.FromEnvironment().RegisterPlatformServices();
    var app = new App();
    app.Initialize(new MvxLogProvider(NullLoggerFactory.Instance));
    var screen = new Screen(Mvx.Resolve<IMvxNavigationService>());
    await app.Start();
    await screen.SettleAsync();
    var user = Environment.GetEnvironmentVariable("FLEET_USER");
    if (!string.IsNullOrEmpty(user))
        await screen.SignInAsync(user, Environment.GetEnvironmentVariable("FLEET_PASSWORD"), Environment.GetEnvironmentVariable("FLEET_SERVER"));
    Console.WriteLine(screen.Describe());
    // Input is read off the main thread, so that work posted to it runs while the host waits for a line.
    for (string line; (line = (await Task.Run(Console.ReadLine))?.Trim()) != null && line != "quit";)
    {
        var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var output = parts.FirstOrDefault() switch
        {
            "list" => screen.ListCommands(parts.ElementAtOrDefault(1), parts.ElementAtOrDefault(2)),
            "run" when parts.Length > 1 && int.TryParse(parts[1], out var n) => await screen.RunAsync(n, parts.ElementAtOrDefault(2)),
            "pick" when parts.Length > 2 => await screen.PickAsync(parts[1], parts[2]),
            "set" when parts.Length > 2 => await screen.SetAsync(parts[1], parts[2]),
            "tab" => await screen.TabAsync(parts.ElementAtOrDefault(1)),
            "bar" when parts.Length > 2 => await screen.BarAsync(parts[1], parts[2]),
            "back" => await screen.BackAsync(),
            null => null,
            _ => "commands: list [List N[.M]] | run N [arg] | pick List N | set Name value | tab Name | bar N M | back | quit",
        };
        if (output != null) Console.WriteLine(output);
    }
});

// Stands in for the fleet app's start and views: the platform setup, App, sign-in with the configured account, then the
// view model on top printed as text after each typed command (list [List N], run N [arg], set Name value, tab Name, back, quit).
using System.Diagnostics;
using System.Globalization;
using FleetHost;
using FleetPlatform;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using TalsaTix.Fleet.Core;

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
for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
{
    var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    var output = parts.FirstOrDefault() switch
    {
        "list" => screen.ListCommands(parts.ElementAtOrDefault(1), parts.ElementAtOrDefault(2)),
        "run" when parts.Length > 1 && int.TryParse(parts[1], out var n) => await screen.RunAsync(n, parts.ElementAtOrDefault(2)),
        "set" when parts.Length > 2 => await screen.SetAsync(parts[1], parts[2]),
        "tab" => await screen.TabAsync(parts.ElementAtOrDefault(1)),
        "back" => await screen.BackAsync(),
        null => null,
        _ => "commands: list [List N] | run N [arg] | set Name value | tab Name | back | quit",
    };
    if (output != null) Console.WriteLine(output);
}

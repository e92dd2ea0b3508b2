// Stands in for the phone running the inspection app: starts it on the Android stand-in, prints the page on top as
// text after each change, and reads typed commands (tap N, type N text, back, open URI, quit) from standard input.
using AndroidHost;

var settings = HostSettings.From(args);
await using var host = await Host.StartAsync(settings);
using var stop = new CancellationTokenSource();
var printing = Task.Run(async () =>
{
    while (!stop.IsCancellationRequested)
    {
        try { Console.WriteLine((await host.SettleAsync(s => s.Text != host.Shown.Text, quietMs: 300, maxMs: int.MaxValue / 2)).Text); }
        catch (Exception e) { Console.Error.WriteLine($"[screen] {e}"); await Task.Delay(1000); }
    }
});
for (string? line; !host.Finished && (line = await Task.Run(Console.ReadLine)) != null && line.Trim() != "quit";)
{
    if (line.Trim().Length > 0 && await host.RunAsync(line) is { } problem) Console.WriteLine(problem);
    for (var i = 0; i < 5 && !host.Finished; i++) await Task.Delay(100);
}
stop.Cancel();

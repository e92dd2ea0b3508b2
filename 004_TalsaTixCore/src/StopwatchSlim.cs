using System.Diagnostics;

namespace TalsaTix.Core;

/// <summary>
/// Allocation-free timing: keep the start ticks in a local and ask for the elapsed milliseconds.
/// </summary>
public static class StopwatchSlim
{
    public static long GetStartTicks() => Stopwatch.GetTimestamp();

    public static long GetElapsedMilliseconds(long startTicks) =>
        (long)Stopwatch.GetElapsedTime(startTicks).TotalMilliseconds;
}

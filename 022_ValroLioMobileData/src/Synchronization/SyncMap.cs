/*
 * Sync settings for one Source: runner, priority, parallel flag, and a MaxRetry that defaults to
 * 5.
 */
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.Synchronization;
public class SyncMap : ISyncMap
{
    public bool Parallel { get; set; }

    public int Priority { get; set; }

    public ISyncRunner Runner { get; set; }

    public string Source { get; set; }

    public int MaxRetry { get; set; } = 5;
}

/*
 * Outcome of a sync: a success flag and the last status text.
 */
namespace ValroLio.Mobile.Data.Synchronization;

public class SyncResult
{
    public string LastStatus { get; set; }

    public bool Success { get; set; }
}

/*
 * Names one stored record by its source and numeric record id.
 */
namespace ValroLio.Mobile.Data.Synchronization;

public class SyncStatusSuccess
{
    public long RecordId { get; set; }

    public string Source { get; set; }
}

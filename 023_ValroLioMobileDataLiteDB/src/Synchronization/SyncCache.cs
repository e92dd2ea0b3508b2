using LiteDB;
using ValroLio.Mobile.Data.Interfaces;

namespace ValroLio.Mobile.Data.LiteDB.Synchronization;

/// <inheritdoc />
public class SyncCache : ISyncCache
{
    /// <inheritdoc />
    [BsonId]
    public long SyncId { get; set; }

    /// <inheritdoc />
    public DateTime DateAdded { get; set; } = DateTime.UtcNow;

    /// <inheritdoc />
    public DateTime? DateSynced { get; set; }

    /// <inheritdoc />
    public bool InProgress { get; set; }

    /// <inheritdoc />
    public string LastStatus { get; set; }

    /// <inheritdoc />
    public int Priority { get; set; }
    
    /// <inheritdoc />
    public long RecordId { get; set; }

    /// <inheritdoc />
    public int Retry { get; set; }
    
    /// <inheritdoc />
    public string Source { get; set; }

    /// <inheritdoc />
    public bool Synced { get; set; } = false;
}

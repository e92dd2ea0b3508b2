/*
 * Stores open issue comments through the shared IDataStore and reads them back for one issue at a
 * time. SaveAsync passes the whole list to InsertOrReplaceAsync and returns the long value it
 * gives back. GetOpenIssueCommentsByIdAsync filters on OpenIssueId, and ClearData removes every
 * OpenIssueCommentData record.
 */
using LiteDB;
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Data.Storage;

/// <summary>
/// Stores and retrieves open issue comments
/// </summary>
public class CommentStore : ICommentStore
{
    private readonly ILogger<CommentStore> _logger;
    private readonly IDataStore _store;

    public CommentStore(ILogger<CommentStore> logger, IDataStore store)
    {
        _logger = logger;
        _store = store;
    }

    /// <summary>
    /// data must not be null, because data.Count is read for the log message before anything is
    /// stored.
    /// </summary>
    public async Task<long> SaveAsync(List<OpenIssueCommentData> data)
    {
        // This message is logged before the insert runs, so it shows the count that was passed in
        // even if the insert then fails.
        _logger.LogDebug("Inserted {count} open issue comment(s)", data.Count);
        return await _store.InsertOrReplaceAsync(data);
    }

    public async Task<List<OpenIssueCommentData>> GetOpenIssueCommentsByIdAsync(long openIssueId)
    {
        _logger.LogDebug("Selecting comments for open issue {id}", openIssueId);
        // The filter is passed to the store as an expression, so only comments whose OpenIssueId
        // matches exactly are returned.
        return await _store.SelectAsync<OpenIssueCommentData>(x => x.OpenIssueId == openIssueId);
    }

    /// <summary>
    /// ApplicationStore.ClearAllData calls this before it clears any other store.
    /// </summary>
    public async Task ClearData()
    {
        _logger.LogDebug("Clearing ALL OpenIssueCommentData");
        await _store.DeleteAllAsync<OpenIssueCommentData>();
    }
}

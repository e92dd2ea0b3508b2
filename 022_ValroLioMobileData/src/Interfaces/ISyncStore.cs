namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Sync store interface
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface ISyncStore<T> where T : ISyncCache, new()
    {
        /// <summary>
        /// Inserts the async.
        /// </summary>
        /// <param name="data">The data.</param>
        Task<long> InsertAsync(T data);

        /// <summary>
        /// Resets the in progress async.
        /// </summary>
        /// <returns></returns>
        Task<int> ResetInProgressAsync();
        
        /// <summary>
        /// Selects the by identifier async.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        Task<T?> SelectByIdAsync(long id);

        /// <summary>
        /// Selects the by record identifier async.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <returns></returns>
        Task<T?> SelectByRecordIdAsync(string source, long recordId);

        /// <summary>
        /// Selects the not synced by record identifier async.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <returns></returns>
        Task<T?> SelectNotSyncedByRecordIdAsync(string source, long recordId);

        /// <summary>
        /// Selects the by record ids async.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordIds">The record ids.</param>
        Task<Dictionary<long, bool>> SelectByRecordIdsAsync(string source, List<long> recordIds);

        /// <summary>
        /// Selects the by synced async.
        /// </summary>
        /// <param name="synced">if set to <c>true</c> [synced].</param>
        /// <returns></returns>
        Task<List<T>?> SelectBySyncedAsync(bool synced = false);

        /// <summary>
        /// Selects all async.
        /// </summary>
        /// <returns></returns>
        Task<List<T>?> SelectReadyToSyncAsync();

        /// <summary>
        /// Updates the async.
        /// </summary>
        /// <param name="data">The data.</param>
        Task<bool> UpdateAsync(T data);
    }
}

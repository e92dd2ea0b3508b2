namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Sync helper interface
    /// </summary>
    public interface ISyncHelper
    {
        /// <summary>
        /// Fails the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="lastStatus">The last status.</param>
        /// <returns></returns>
        Task<bool> Fail(long id, string lastStatus);

        /// <summary>
        /// Fails the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <param name="status">The status.</param>
        /// <returns>
        ///   <c>true</c> if [fail] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> Fail(string source, long recordId, string status);

        /// <summary>
        /// Determines whether [has synced] [the specified identifier].
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>
        ///   <c>true</c> if [has synced] [the specified identifier]; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> HasSynced(long id);

        /// <summary>
        /// Determines whether [has synced] [the specified source].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <returns>
        ///   <c>true</c> if [has synced] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> HasSynced(string source, long recordId);

        /// <summary>
        /// Determines whether [has synced] [the specified source].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordIds">The record ids.</param>
        /// <returns>
        ///   <c>true</c> if [has synced] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        Task<Dictionary<long, bool>> HasSynced(string source, List<long> recordIds);

        /// <summary>
        /// Determines whether [in progress] [the specified source].
        /// </summary>
        /// <param name="items">The sync caches.</param>
        /// <returns></returns>
        Task<bool> InProgress(List<ISyncCache> items);

        /// <summary>
        /// Determines whether [in progress] [the specified source].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <returns>
        ///   <c>true</c> if [in progress] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> InProgress(string source, long recordId);

        /// <summary>
        /// Queues the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <returns>
        ///   <c>true</c> if [queue the specified source] [the specified record identifier]; otherwise, <c>false</c>.
        /// </returns>
        Task<long> Queue(string source, long recordId);

        /// <summary>
        /// Successes the specified identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        Task<bool> Success(long id);

        /// <summary>
        /// Successes the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="recordId">The record identifier.</param>
        /// <returns>
        ///   <c>true</c> if [success] [the specified source]; otherwise, <c>false</c>.
        /// </returns>
        Task<bool> Success(string source, long recordId);

        /// <summary>
        /// Triggers synchronize.
        /// </summary>
        /// <param name="recordIds">The record identifiers.</param>
        /// <param name="retry">if set to <c>true</c> [retry].</param>
        void TriggerSync(List<long>? recordIds = null, bool retry = false);
    }
}

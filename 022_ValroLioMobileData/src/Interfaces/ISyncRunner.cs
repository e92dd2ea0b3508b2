using ValroLio.Mobile.Data.Synchronization;

namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Sync runner interface
    /// </summary>
    public interface ISyncRunner
    {
        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>
        ///   <br />
        /// </returns>
        Task<SyncResult> ExecuteAsync(ISyncCache item);
    }
}

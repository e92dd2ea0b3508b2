namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Sync cache interface
    /// </summary>
    public interface ISyncCache
    {
        /// <summary>
        /// Gets or sets the sync id.
        /// Primary Key of the SyncCache local table.
        /// </summary>
        long SyncId { get; set; }

        /// <summary>
        /// Gets or sets the date added.
        /// DateTime when the record was created
        /// </summary>
        DateTime DateAdded { get; set; }

        /// <summary>
        /// Gets or sets the date synced.
        /// DateTime when the record was last synced
        /// </summary>
        DateTime? DateSynced { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [in progress].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [in progress]; otherwise, <c>false</c>.
        /// </value>
        bool InProgress { get; set; }

        /// <summary>
        /// Gets or sets the last status.
        /// </summary>
        /// <value>
        /// The last status.
        /// </value>
        string LastStatus { get; set; }

        /// <summary>
        /// Gets or sets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        int Priority { get; set; }

        /// <summary>
        /// Gets or sets the record id.
        /// The primary key of the record being synced.
        /// </summary>
        /// <value>
        /// The record id.
        /// </value>
        long RecordId { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// The source data store in which the record was created.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        string Source { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ISyncCache"/> is synced.
        /// True when record is synced.
        /// </summary>
        /// <value>
        ///   <c>true</c> if synced; otherwise, <c>false</c>.
        /// </value>
        bool Synced { get; set; }

        /// <summary>
        /// Gets or sets the retry status.
        /// </summary>
        /// <value>
        /// The retry status.
        /// </value>
        int Retry { get; set; }
    }
}

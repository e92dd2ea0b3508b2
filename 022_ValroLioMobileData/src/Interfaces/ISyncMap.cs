namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Sync map interface
    /// </summary>
    public interface ISyncMap
    {
        /// <summary>
        /// Gets or sets the maximum retry.
        /// </summary>
        /// <value>
        /// The maximum retry.
        /// </value>
        public int MaxRetry { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ISyncMap"/> is parallel.
        /// </summary>
        /// <value>
        ///   <c>true</c> if parallel; otherwise, <c>false</c>.
        /// </value>
        public bool Parallel { get; set; }

        /// <summary>
        /// Gets or sets the priority, 1 is highest, 5 is lowest
        /// From 1 to 5
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public int Priority { get; set; }

        /// <summary>
        /// Gets or sets the runner.
        /// </summary>
        /// <value>
        /// The runner.
        /// </value>
        public ISyncRunner? Runner { get; set; }

        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        /// <value>
        /// The source.
        /// </value>
        public string Source { get; set; }
    }
}

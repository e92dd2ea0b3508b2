namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Data store builder interface
    /// </summary>
    public interface IDataStoreBuilder
    {
        /// <summary>
        /// Adds the table.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>
        ///   <br />
        /// </returns>
        IDataStoreBuilder AddTable<T>() where T : new();

        /// <summary>
        /// Builds this instance.
        /// </summary>
        /// <returns>
        ///   <br />
        /// </returns>
        Task<IDataStoreBuilder> Build();

        /// <summary>
        /// Clears the database.
        /// </summary>
        /// <returns>
        ///   <br />
        /// </returns>
        Task<IDataStoreBuilder> ClearDatabase();
    }
}

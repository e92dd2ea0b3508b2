namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Holds one ISyncMap per record source, which links that source to its runner.
    /// PriorityBySource reads the map's priority, where 1 is highest and 5 is lowest.
    /// </summary>
    public interface ISyncMapper
    {
        /// <summary>
        /// Adds the specified map.
        /// </summary>
        /// <param name="map">The map.</param>
        void Add(ISyncMap map);

        /// <summary>
        /// Gets the maps.
        /// </summary>
        /// <returns>
        ///   <br />
        /// </returns>
        List<ISyncMap> GetMappings();

        /// <summary>
        /// Maps the by source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        ///   <br />
        /// </returns>
        ISyncMap MapBySource(string source);

        /// <summary>
        /// Prioritys the by source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <returns>
        ///   <br />
        /// </returns>
        int PriorityBySource(string source);
    }
}

namespace ValroLio.Mobile.Data.Interfaces
{
    /// <summary>
    /// Sync map builder interface
    /// </summary>
    public interface ISyncMapBuilder
    {
        /// <summary>
        /// Adds the map.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <returns>
        ///   <br />
        /// </returns>
        ISyncMapBuilder AddMap(ISyncMap map);
    }
}

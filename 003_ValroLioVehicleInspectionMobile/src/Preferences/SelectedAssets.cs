namespace ValroLio.VehicleInspection.Mobile.Preferences
{
    /// <summary>
    /// This preference is used to store the selected asset while performing an inspection from the
    /// asset selection context screen to be used as the initial asset
    /// </summary>
    public class SelectedAssets
    {
        #region Properties

        /// <summary>
        /// Represents the identifier of the selected asset
        /// </summary>
        public long SelectedAssetId { get; set; }

        /// <summary>
        /// Represents the identifiers of the selected trailers
        /// </summary>
        public List<long> SelectedTrailers { get; set; } = new();

        /// <summary>
        /// Represents the selected sort type while selecting a vehicle
        /// </summary>
        public int SelectedAssetSortType { get; set; }

        /// <summary>
        /// Represents the selected sort type while selecting a trailer
        /// </summary>
        public int SelectedTrailerSortType { get; set; }
        #endregion
    }
}

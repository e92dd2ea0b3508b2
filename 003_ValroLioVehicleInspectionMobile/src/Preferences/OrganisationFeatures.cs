namespace ValroLio.VehicleInspection.Mobile.Preferences
{
    /// <summary>
    /// This preference is used to store the features toggled on for an organisation
    /// </summary>
    public class OrganisationFeatures
    {
        #region Properties

        /// <summary>
        /// Represents the organisation identifier
        /// </summary>
        public long OrganisationId { get; set; }

        /// <summary>
        /// Represents if the organisation has CyroNex easy check feature toggled on
        /// </summary>
        public bool CyroNexEasyCheckAllowed { get; set; }
        #endregion
    }
}

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Request contract for organisation features. It returns nothing, so any results must reach
/// callers by some other route.
/// </summary>
public interface IOrganisationRequests
{
    #region Methods

    /// <summary>
    /// Gets the organisation features.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetOrganisationFeatures(long orgId);

    #endregion
}

using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Requests made for an organisation at startup. Only GetOrganisationEnabled can be awaited; every
/// other member returns void, so callers cannot await those loads or observe their completion.
/// </summary>
public interface IStartupRequests
{
    #region Methods

    /// <summary>
    /// Gets the maintenance settings.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetMaintenanceSettings(long orgId);

    /// <summary>
    /// Gets the organisation is enabled.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    Task<bool> GetOrganisationEnabled(long orgId);

    /// <summary>
    /// Gets the templates.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetTemplatesOnline(long orgId);

    /// <summary>
    /// Gets the trailers.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetTrailersOnline(long orgId);

    /// <summary>
    /// Gets the vehicles.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetVehiclesOnline(long orgId);

    /// <summary>
    /// Gets the step libraries online.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetStepLibrariesOnline(long orgId);

    /// <summary>
    /// Gets the template asset links online.
    /// </summary>
    /// <param name="orgId">The org unit id.</param>
    void GetTemplateAssetLinksOnline(long orgId);

    #endregion
}

/*
 * Reads and fetches the features enabled for an organisation, and checks online whether the
 * organisation is enabled.
 */
using ValroLio.VehicleInspection.Mobile.Preferences;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

public interface IOrganisationFeaturesService
{
    OrganisationFeatures GetOrganisationFeatures(long orgId);
    void GetOrganisationFeaturesOnline(long orgId, bool updateLastSync);
    Task<bool> GetOrganisationEnabledOnline(long orgId, bool updateLastSync);
    void ShowCyroNexEasyCheckRevokedAccess();
}

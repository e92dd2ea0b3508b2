/*
 * Contract that maps organisation ids to enabled driver account ids, asynchronously.
 */
namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IOrganizationSettingsService
{
    Task<List<long>> EnabledDriverAccounts(List<long> OrganisationIds);
}

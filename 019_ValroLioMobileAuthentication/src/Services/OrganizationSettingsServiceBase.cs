/*
 * Returns the input list unchanged, treating every organisation id as enabled; subclasses may
 * override.
 */
using ValroLio.Mobile.Authentication.Interfaces;

namespace ValroLio.Mobile.Authentication.Services;

public class OrganizationSettingsServiceBase : IOrganizationSettingsService
{
    public virtual Task<List<long>> EnabledDriverAccounts(List<long> OrganisationIds)
    {
        return Task.FromResult(OrganisationIds);
    }
}

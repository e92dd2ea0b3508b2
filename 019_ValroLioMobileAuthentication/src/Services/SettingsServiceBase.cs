/*
 * Abstract settings service whose subclasses must handle organisation changes, while account
 * selection reports success unless it is overridden.
 */
using System.Threading.Tasks;
using ValroLio.Mobile.Authentication.Interfaces;

namespace ValroLio.Mobile.Authentication.Services;

public abstract class SettingsServiceBase : ISettingsService
{
    public abstract Task<bool> OnOrganisationChange();

    public virtual Task<bool> OnAccountSelected()
    {
        return Task.FromResult(true);
    }
}

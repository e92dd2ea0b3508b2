/*
 * Contract with async hooks for organisation change and account selection, each returning a bool.
 */
namespace ValroLio.Mobile.Authentication.Interfaces;

public interface ISettingsService
{
    Task<bool> OnOrganisationChange();

    Task<bool> OnAccountSelected();
}

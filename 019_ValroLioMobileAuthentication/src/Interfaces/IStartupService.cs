/*
 * Contract for handling account selection, which signs out on failure by default, and for clearing
 * data.
 */
namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IStartupService
{
    Task<bool> OnAccountSelected(bool signOutOnFailure = true);

    Task ClearData();
}

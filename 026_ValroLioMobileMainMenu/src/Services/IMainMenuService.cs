/*
 * Contract for loading a driver's profile for the menu, by driver and organisation id, which may
 * return null.
 */
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;

namespace ValroLio.Mobile.MainMenu.Services;
public interface IMainMenuService
{
    Task<DriverProfileDto?> GetUserMenuData(long driverId, long organisationId);
}

/*
 * Delegates to the authentication API client to fetch the driver profile that fills the main menu,
 * passing the entity and group ids straight through.
 */
using ValroLio.Authentication.Api.Client;
using ValroLio.Authentication.Api.Shared.Dto;

namespace ValroLio.Mobile.MainMenu.Services;

public class MainMenuService : IMainMenuService
{

    private readonly IAuthenticationApiClient _client;

    public MainMenuService(IAuthenticationApiClient client)
    {
        _client = client;
    }

    public async Task<DriverProfileDto> GetUserMenuData(long entityId, long groupId)
    {
        return await _client.ProfileRepository.GetDriveProfileAsync(entityId, groupId);
    }
}

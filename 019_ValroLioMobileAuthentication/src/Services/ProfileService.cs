/*
 * Fetches driver profiles from the authentication API and caches them in preferences under
 * "DriverProfiles", so later lookups can use the cached copy instead of the API. Both methods key
 * profiles on the pair of driver id and organisation id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using ValroLio.Authentication.Api.Client;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;

namespace ValroLio.Mobile.Authentication.Services;

internal class ProfileService : IProfileService
{
    private readonly IAuthenticationApiClient _client;
    private readonly IPreferences _preferences;

    public ProfileService(IAuthenticationApiClient client, IPreferences preferences)
    {
        _client = client;
        _preferences = preferences;
    }

    private List<DriverProfileDto> DriverProfilesLocalStorage
    {
        get
        {
            return _preferences.TryGetLocalStorage<List<DriverProfileDto>>("DriverProfiles");
        }
    }
    
    public DriverProfileDto GetDriverProfileFromLocalStorage(long driverId, long organisationId)
    {
        // Returns null when nothing is cached or no entry matches both ids.
        return DriverProfilesLocalStorage?
            .FirstOrDefault(x => x.DriverId == driverId && x.OrganisationId == organisationId);
    }

    
    public async Task<DriverProfileDto> GetDriverProfileAsync(long driverId, long organisationId)
    {
        var profile = await _client.ProfileRepository.GetDriveProfileAsync(driverId, organisationId);
        
        // A missing cache starts as an empty list, so the first fetched profile creates the stored
        // list.
        var localProfiles = _preferences.TryGetLocalStorage<List<DriverProfileDto>>("DriverProfiles") ??
                       new List<DriverProfileDto>();
        
        // A profile already in the cache is never replaced, so the cache keeps the first copy
        // fetched. A null result from the API leaves storage untouched and is returned as null.
        if (profile != null && !localProfiles.Any(x => x.DriverId == profile.DriverId && x.OrganisationId == profile.OrganisationId))
        {
            localProfiles.Add(profile);
            // The whole list is written back, not just the new entry.
            _preferences.SetLocalStorage("DriverProfiles", localProfiles);
        }
        
        return profile;
    }
}

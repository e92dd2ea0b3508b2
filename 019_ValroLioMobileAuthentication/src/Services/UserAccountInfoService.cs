/*
 * Holds the driver accounts list in memory, backed by preferences under "DriverAccounts", and
 * keeps the selected account in memory only.
 */
using System.Collections.Generic;
using Microsoft.Maui.Storage;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Authentication.Interfaces;

namespace ValroLio.Mobile.Authentication.Services;

internal class UserAccountInfoService : IUserAccountInfo
{
    private IPreferences _preferences;

    public UserAccountInfoService(IPreferences preferences)
    {
        _preferences = preferences;
    }

    private List<AccountDto> _driverAccounts;
    
    public List<AccountDto> DriverAccounts
    {
        // Loads from preferences on first read. If storage returns null, the field stays null and
        // the next read tries storage again.
        get => _driverAccounts ??= _preferences.TryGetLocalStorage<List<AccountDto>>("DriverAccounts");
        set
        {
            _driverAccounts = value;
            // Every assignment persists at once, null included.
            _preferences.SetLocalStorage("DriverAccounts", value);
        }
    }

    /// <summary>
    /// False when no account is selected or the selected account has no drivers.
    /// </summary>
    public bool HasDriver => (SelectedAccount?.Drivers.Count ?? 0) != 0;

    public AccountDto? SelectedAccount { get; set; }
}

/*
 * Contract holding the loaded driver accounts, a flag for whether a driver is present, and the
 * selected account, which may be null.
 */
using ValroLio.Authentication.Api.Shared.Dto;

namespace ValroLio.Mobile.Authentication.Interfaces;

public interface IUserAccountInfo
{
    public List<AccountDto> DriverAccounts { get; set; }

    public bool HasDriver { get; }

    public AccountDto? SelectedAccount { get; set; }
}

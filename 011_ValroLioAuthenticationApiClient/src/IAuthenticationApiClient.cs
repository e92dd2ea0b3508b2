/*
 * Exposes the two repositories, either of which can be null when no API URL was configured.
 */
using ValroLio.Authentication.Api.Client.Repositories.Interfaces;

namespace ValroLio.Authentication.Api.Client
{
    public interface IAuthenticationApiClient
    {
        IAccountRepository AccountRepository { get; }
        IProfileRepository ProfileRepository { get; }
    }
}

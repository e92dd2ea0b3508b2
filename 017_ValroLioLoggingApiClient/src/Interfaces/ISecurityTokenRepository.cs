/*
 * Fetches temporary credentials from the logging API's security-token endpoint.
 */
using ValroLio.Logging.Api.Shared.Dto;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace ValroLio.Logging.Api.Client.Interfaces
{
    public interface ISecurityTokenRepository
    {
        Task<TempCredentialsDto> GetTempCredentialsAsync();
    }
}

/*
 * Client entry point that exposes the settings repository as one property.
 */
namespace ValroLio.Config.Api.Client.Interfaces
{
    public interface IConfigApiClient
    {
        IConfigSettingsRepository ConfigSettings { get; }
    }
}

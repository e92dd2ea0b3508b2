namespace ValroLio.Config.Api.Shared.Dto;

/// <summary>
/// A service type (the key clients look up, e.g. "AuthenticationApi") and its server URL.
/// </summary>
public class ServiceConfig
{
    public string ServiceType { get; set; }
    public string ServerUrl { get; set; }
}

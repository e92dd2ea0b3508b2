namespace ValroLio.Config.Api.Shared.Dto;

/// <summary>
/// One environment's configuration: the B2C settings and the services.
/// </summary>
public class SollazoAppConfigurations
{
    public AzureB2CConfig AzureB2CConfig { get; set; }
    public List<ServiceConfig> Services { get; set; }
}

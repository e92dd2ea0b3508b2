namespace ValroLio.Config.Api.Shared.Dto;

/// <summary>
/// The internal services of every data centre, keyed by data centre code.
/// </summary>
public class InternalServiceCollection
{
    public Dictionary<string, List<ServiceConfig>> DataCentres { get; set; } = new();

    public string GetServiceUrl(string dataCentre, string serviceType)
    {
        return DataCentres.TryGetValue(dataCentre, out var services)
            ? services.Find(s => s.ServiceType == serviceType)?.ServerUrl
            : null;
    }
}

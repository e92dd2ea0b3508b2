namespace ValroLio.Config.Api.Shared.Dto;

/// <summary>
/// Answer of GET sollazo-services; no caller reads its contents.
/// </summary>
public class SollazoServicesCollection
{
}

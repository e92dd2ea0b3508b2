using ValroLio.Config.Models;

namespace ValroLio.Config.Api.Shared.Dto;

/// <summary>
/// The B2C sign-in settings as the config API sends them; the same fields as AzureConfig.
/// </summary>
public record AzureB2CConfig : AzureConfig;

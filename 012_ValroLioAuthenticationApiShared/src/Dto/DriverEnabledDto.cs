/*
 * Wraps one flag telling whether a driver is enabled; it defaults to false.
 */
namespace ValroLio.Authentication.Api.Shared.Dto;

public record DriverEnabledDto
{
    public bool IsDriverEnabled { get; set; }
}

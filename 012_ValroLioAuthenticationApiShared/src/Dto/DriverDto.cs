/*
 * Driver entry with IDs and enabled flag, defaulting to zero and false.
 */
namespace ValroLio.Authentication.Api.Shared.Dto;

public record DriverDto
{
    public long DriverId { get; set; }

    public long OrganisationGroupId { get; set; }

    public bool Enabled { get; set; }
}

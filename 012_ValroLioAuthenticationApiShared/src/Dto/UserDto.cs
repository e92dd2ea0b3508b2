/*
 * Mutable record of a user's IDs, data centre code, enabled flag, names and role; string members
 * may be null.
 */
namespace ValroLio.Authentication.Api.Shared.Dto;

public record UserDto
{
    public long UserId { get; set; }

    public long DriverId { get; set; }

    public long OrganisationGroupId { get; set; }

    public string? DataCentreCode { get; set; }

    public bool Enabled { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public UserRole Role { get; set; }
}

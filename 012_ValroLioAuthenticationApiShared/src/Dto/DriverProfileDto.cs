/*
 * Mutable record describing a driver's profile: site, time zone, name, organisation, image, a
 * selection flag and the apps offered.
 */
using System.Collections.Generic;

namespace ValroLio.Authentication.Api.Shared.Dto;

public record DriverProfileDto
{
    public long DriverId { get; set; }

    public long SiteId { get; set; }

    public string? SiteName { get; set; }

    public string? TimeZoneId { get; set; }

    public string? IanaTimeZoneId { get; set; }

    public string? TimeZoneName { get; set; }

    public string? FirstName { get; set; }

    public string? LastName { get; set; }

    public long OrganisationId { get; set; }

    public string? OrganisationName { get; set; }

    public string? UserImage { get; set; }

    public bool IsSelected { get; set; }

    /// <summary>
    /// Null when unset; each entry carries its own active flag and order.
    /// </summary>
    public List<MobileAppMenuItemDto>? AvailableApps { get; set; }
}

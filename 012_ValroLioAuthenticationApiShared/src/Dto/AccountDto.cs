/*
 * Mutable record holding an account's IDs, drivers and driver profile; string and list members may
 * be null.
 */
using System.Collections.Generic;

namespace ValroLio.Authentication.Api.Shared.Dto;

public record AccountDto
{
    public string? IdpAccountId { get; set; }

    public string? DataCentreCode { get; set; }

    public long DmxAccountId { get; set; }

    public List<DriverDto>? Drivers { get; set; }

    public DriverProfileDto? DriverProfile { get; set; }
}

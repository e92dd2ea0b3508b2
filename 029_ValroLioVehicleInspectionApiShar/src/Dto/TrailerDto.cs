/*
 * Describes a trailer asset: identity, registration and fleet numbers, site, trailer id in numeric
 * and hex form, odometer setting, and connection dates.
 */
using System;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class TrailerDto
{
    public long AssetId { get; set; }

    public long OrganisationId { get; set; }

    public string Description { get; set; }

    public string RegistrationNumber { get; set; }

    public long SiteId { get; set; }

    /// <summary>
    /// TrailerId is a nullable int and HexTrailerId a separate string; nothing here keeps them
    /// consistent.
    /// </summary>
    public int? TrailerId { get; set; }

    public string HexTrailerId { get; set; }

    public DateTime? TrailerIdDate { get; set; }

    /// <summary>
    /// SetOdometer is a nullable decimal with its own nullable date.
    /// </summary>
    public decimal? SetOdometer { get; set; }

    public DateTime? SetOdometerDate { get; set; }

    /// <summary>
    /// LastAssetId, ConnectDate and DisconnectDate are all nullable, so a trailer never connected
    /// can leave them null.
    /// </summary>
    public long? LastAssetId { get; set; }

    public DateTime? ConnectDate { get; set; }

    public DateTime? DisconnectDate { get; set; }

    public string FleetNumber { get; set; }

    public string AssetImageUrl { get; set; }
}

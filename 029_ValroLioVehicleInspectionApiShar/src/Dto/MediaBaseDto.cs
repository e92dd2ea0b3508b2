/*
 * Carries one media upload: the raw bytes, a file name, a thumbnail flag and the organisation,
 * entity kind and entity id it belongs to.
 */
using ValroLio.VehicleInspection.Api.Shared.Enums;

namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class MediaBaseDto
{
    public long OrganisationId { get; set; }

    public MediaEntityType Entity { get; set; }

    public long EntityId { get; set; }

    public string FileName { get; set; }

    public bool IsThumbnail { get; set; }

    public byte[] MediaFile { get; set; }
}

/*
 * Holds the single key string returned for a media item.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class MediaResultDto
{
    public string S3key { get; set; }
}

/*
 * Holds a longitude and latitude pair, both as double values.
 */
namespace ValroLio.VehicleInspection.Api.Shared.Dto;

public class CoordinateDto
{
    public double Longitude { get; set; }

    public double Latitude { get; set; }
}

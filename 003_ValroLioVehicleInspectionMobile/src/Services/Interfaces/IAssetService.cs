namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// The vehicle and trailer services under one name.
/// </summary>
public interface IAssetService
{
    IVehicleService Vehicles { get; }
    ITrailerService Trailers { get; }
}

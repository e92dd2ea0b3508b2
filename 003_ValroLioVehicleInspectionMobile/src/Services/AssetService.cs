/*
 * Groups the injected vehicle and trailer services behind one IAssetService and exposes each
 * unchanged through a read-only property, with no logic of its own.
 */
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

/// <summary>
/// Class <c>AssetService</c>
/// </summary>
public class AssetService : IAssetService
{
    private readonly IVehicleService _vehicleService;
    private readonly ITrailerService _trailerService;
	
	public AssetService(IVehicleService vehicleService, ITrailerService trailerService)
	{
        _vehicleService = vehicleService;
        _trailerService = trailerService;	
	}

    public IVehicleService Vehicles => _vehicleService;

    public ITrailerService Trailers => _trailerService;
}

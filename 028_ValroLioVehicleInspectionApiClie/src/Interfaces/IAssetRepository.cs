/*
 * Reads assets for one organisation asynchronously: trailer and vehicle lists that come with their
 * inspection templates, and one vehicle's details by asset id.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IAssetRepository
    {
        Task<List<TrailerDto>> GetTrailersWithInspectionTemplatesAsync(long orgId);
        Task<List<VehicleDto>> GetVehiclesWithInspectionTemplatesAsync(long orgId);
        Task<VehicleDto> GetVehicleDetailsByIdAsync(long orgId, long assetId);
    }
}

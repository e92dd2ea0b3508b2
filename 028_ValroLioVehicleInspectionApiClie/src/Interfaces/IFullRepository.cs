/*
 * Fetches an asset's full inspection history for an organisation, taking an inspectionLimit count
 * alongside the org and asset ids.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IFullRepository
    {
        Task<List<FullInspectionDto>> GetFullInspectionHistoryAsync(long orgId, long assetId, int inspectionLimit);
    }
}

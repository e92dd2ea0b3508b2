/*
 * Sends one media item and asynchronously returns the resulting media record.
 */
using ValroLio.VehicleInspection.Api.Shared.Dto;
using System.Threading.Tasks;

namespace ValroLio.VehicleInspection.Api.Client.Interfaces
{
    public interface IMediaRepository
    {
        Task<MediaResultDto> PostMedia(MediaBaseDto mediaDto);
    }
}

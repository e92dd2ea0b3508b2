using System.Threading.Tasks;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

/// <summary>
/// Response contract that posts inspections to the backend and persists them locally.
/// PostInspectionAsync returns the backend DTO, and SaveInspectionAsync returns a long from the
/// local save rather than a success flag.
/// </summary>
public interface IInspectionResponse
{
    #region Methods

    /// <summary>
    /// Posts the inspection asynchronously.
    /// </summary>
    /// <param name="inspection">The inspection to post.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<InspectionResultDto> PostInspectionAsync(InspectionResultModel inspection);

    /// <summary>
    /// Saves an inspection  asynchronously.
    /// </summary>
    /// <param name="data">The inspection data to save.</param>
    /// <param name="model">The inspection model with data and children objects to save.</param>
    /// <returns>Whether the process completed successfully.</returns>
    Task<long> SaveInspectionAsync(InspectionResultData data, InspectionResultModel model);

    #endregion
}

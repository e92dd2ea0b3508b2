/*
 * Holds library steps and step records together, exposed as IApplicationStore.StepLibrary. Steps
 * are read by ids or organisation, and records by inspection id.
 */
namespace ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;

public interface IStepLibraryStore
{
    Task<long> SaveAsync(List<StepLibraryData> data);
    Task<long> SaveAsync(List<StepRecordData> data);
    Task<List<StepLibraryData>> GetStepLibraryByIdAsync(List<long> stepLibraryId);
    Task<List<StepRecordData>> GetStepRecordByIdAsync(long inspectionId);
    Task<List<StepLibraryData>> GetStepLibraryByOrgIdAsync(long orgId);
    Task ClearData();
}

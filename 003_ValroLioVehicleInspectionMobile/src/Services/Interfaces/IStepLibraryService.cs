/*
 * Loads step libraries by id, from the local store or online, with callback, Task and
 * fire-and-forget forms.
 */
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

public interface IStepLibraryService
{
    void GetStepLibrary(List<long> stepLibraryIds, Action<List<StepLibraryModel>> refresh);
    void GetStepLibraryOnline(List<long> stepLibraryIds, Action<List<StepLibraryModel>> refresh);
    void GetStepLibraryOnline(List<long> stepLibraryIds);
    Task<List<StepLibraryModel>> GetStepLibrariesAsync(List<long> stepLibraryIds);
    void GetStepLibraryForSelectedTemplate(TemplateModel template);
}

/*
 * Fetches step library data for the selected organisation, either through the request layer or
 * directly from the local store. The two callback-based methods pass the step library ids and a
 * refresh callback to the same request call; one passes false and the other true as the final
 * flag. GetStepLibrariesAsync reads only from the local store and converts the result to UI
 * models. GetStepLibraryForSelectedTemplate collects the distinct step library ids from a
 * template's steps and, only when authenticated, requests them online without a callback. Each
 * request call uses the organisation group id of the first driver of the selected account.
 */
using Microsoft.Extensions.Logging;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

internal class StepLibraryService : IStepLibraryService
{
    // Fields
    private readonly ILogger<StepLibraryService> _logger;
    private readonly IStepLibraryRequests _stepLibraryRequests;
    private readonly IUserAccountInfo _account;
    private readonly IApplicationStore _store;
    private readonly ICoreContext _coreContext;
    
    
    // Constructors
    public StepLibraryService(
        ILogger<StepLibraryService> logger,
        IStepLibraryRequests stepLibraryRequests,
        IUserAccountInfo account,
        IApplicationStore store,
        ICoreContext context)
    {
        _logger = logger;
        _stepLibraryRequests = stepLibraryRequests;
        _account = account;
        _store = store;
        _coreContext = context;
    }
    
    // Methods
    public void GetStepLibrary(List<long> stepLibraryIds,
        Action<List<StepLibraryModel>> refresh)
    {
        // Passes false as the final flag, where GetStepLibraryOnline passes true.
        _stepLibraryRequests.GetStepLibraries(_account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, stepLibraryIds, refresh,
            false);
    }

    public void GetStepLibraryOnline(List<long> stepLibraryIds,
        Action<List<StepLibraryModel>> refresh)
    {
        _stepLibraryRequests.GetStepLibraries(_account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, stepLibraryIds, refresh,
            true);
    }

    public void GetStepLibraryOnline(List<long> stepLibraryIds)
    {
        // This overload takes no callback, so results are not handed back to the caller.
        _stepLibraryRequests.GetStepLibrariesOnline(_account.SelectedAccount.Drivers.FirstOrDefault().OrganisationGroupId, stepLibraryIds);
    }

    public async Task<List<StepLibraryModel>> GetStepLibrariesAsync(List<long> stepLibraryIds)
    {
        // Reads only from the local store, with no network request.
        return (await _store.StepLibrary.GetStepLibraryByIdAsync(stepLibraryIds)).ToUIModelCollection();
    }

    public void GetStepLibraryForSelectedTemplate(TemplateModel template)
    {
        var stepLibraryIds = new List<long>();
        // A template with no steps yields an empty id list, which is still sent online when
        // authenticated.
        if (template.Steps.Count > 0)
        {
            foreach (var step in template.Steps)
            {
                var stepLibraryId = step.StepLibraryId;
                // Keeps the ids distinct and in first-seen order. For example, steps with ids 5,
                // 7, 5 give [5, 7].
                if (!stepLibraryIds.Contains(stepLibraryId))
                {
                    stepLibraryIds.Add(stepLibraryId);
                }
            }
        }

        // When not authenticated, the collected ids are discarded and nothing is fetched.
        if (_coreContext.IsAuthenticated)
        {
            _logger.LogDebug("Force get step library data from api");
            GetStepLibraryOnline(stepLibraryIds);
        }
    }
}

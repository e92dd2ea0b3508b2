using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;

namespace ValroLio.VehicleInspection.Mobile.Services.Interfaces;

/// <summary>
/// The workflow the app is in and the pages of that workflow.
/// </summary>
public interface IStateService
{
    AppState CurrentState { get; }
    DateTime? StateStartDate { get; }
    string ReturnLink { get; }
    AppStateParams StateParameters { get; }

    List<string> GetCurrentFlow();
    string GetNextStep(string currentRoute);
    string GetPreviousStep(string currentRoute);
    void SetState(AppState newState, string returnLink = null, AppStateParams parameters = null);
    void ResetState();
    bool MoveToNextAsset();
    string GetCurrentAssetId();
}

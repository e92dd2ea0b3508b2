/*
 * Tracks whether the app is in its normal flow or an external workflow, saves that state to
 * preferences, and supplies both the page order and a queue of assets to inspect. SetState records
 * the state, a UTC start time, a return link and parameters, writes them to preferences and
 * rebuilds the asset queue from the parameters. ResetState goes back to Normal and removes the
 * saved keys. The next and previous step helpers find the current route in the flow for the state.
 * The asset queue holds the vehicle id first, then trailer descriptions, and is walked with
 * MoveToNextAsset and GetCurrentAssetId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.Maui.Storage;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;

namespace ValroLio.VehicleInspection.Mobile.Services;

public class StateService : IStateService
{
    private readonly IPreferences _preferences;
    private const string StateKey = "AppState";
    private const string StateStartDateKey = "StateStartDate";
    private const string ReturnLinkKey = "ReturnLink";
    private const string StateParamsKey = "StateParams";

    /// <summary>
    /// The queue and its index are kept only in memory. Neither is written to preferences.
    /// </summary>
    private List<string> _assetQueue;
    private int _currentAssetIndex;
    
    /// <summary>
    /// Page order for each state. The external workflow is the normal flow without DashboardPage.
    /// </summary>
    private static readonly Dictionary<AppState, List<string>> _navigationFlows = new()
    {
        { AppState.Normal, new List<string> 
            { "DashboardPage", "InspectionTypePage", "InspectionPage", "CompleteInspectionPage", "SummaryInspectionPage" } },
        { AppState.ExternalWorkflow, new List<string> 
            { "InspectionTypePage", "InspectionPage", "CompleteInspectionPage", "SummaryInspectionPage" } }
    };
    
    public AppState CurrentState { get; private set; }
    public DateTime? StateStartDate { get; private set; }
    public string ReturnLink { get; private set; }
    public AppStateParams StateParameters { get; private set; }
    
    public StateService(IPreferences preferences)
    {
        _preferences = preferences;
        _assetQueue = new List<string>();
        StateParameters = new AppStateParams();
    }
    
    public List<string> GetCurrentFlow()
    {
        // If the current state isn't found return the normal flow
        return !_navigationFlows.TryGetValue(CurrentState, out var flow) ? _navigationFlows[AppState.Normal] : flow;
    }
    
    /// <summary>
    /// Returns the page after currentRoute. For example, in the Normal flow InspectionPage (index
    /// 2) gives CompleteInspectionPage. A route not in the flow has index -1, so the first page is
    /// returned.
    /// </summary>
    public string GetNextStep(string currentRoute)
    {
        var currentFlow = GetCurrentFlow();
        var currentIndex = currentFlow.IndexOf(currentRoute);
        return currentFlow[currentIndex + 1];
    }

    /// <summary>
    /// Returns the page before currentRoute. For example, in the Normal flow SummaryInspectionPage
    /// (index 4) gives CompleteInspectionPage.
    /// </summary>
    public string GetPreviousStep(string currentRoute)
    {
        var currentFlow = GetCurrentFlow();
        var currentIndex = currentFlow.IndexOf(currentRoute);
        return currentFlow[currentIndex - 1];
    }
    
    public void SetState(AppState newState, string returnLink = null, AppStateParams parameters = null)
    {
        CurrentState = newState;
        StateStartDate = DateTime.UtcNow;
        ReturnLink = returnLink;
        
        StateParameters = parameters ?? new AppStateParams();

        _preferences.Set(StateKey, CurrentState.ToString());
        // The "o" round-trip format keeps the full UTC timestamp in the stored string.
        _preferences.Set(StateStartDateKey, StateStartDate?.ToString("o"));

        // The link is saved only when it is non-blank, so a blank link does not overwrite the
        // stored key.
        if (!string.IsNullOrWhiteSpace(returnLink))
        {
            _preferences.Set(ReturnLinkKey, returnLink);
        }

        // StateParameters is never null at this point because of the default above, so valid JSON
        // is always stored.
        _preferences.Set(StateParamsKey, JsonSerializer.Serialize(StateParameters));

        // Rebuilding the queue also resets the index to 0, so any new state starts at the first
        // asset.
        BuildAssetQueue();
    }
    
    public void ResetState()
    {
        CurrentState = AppState.Normal;
        StateStartDate = null;
        ReturnLink = null;
        StateParameters = new AppStateParams();
        _assetQueue.Clear();
        _currentAssetIndex = 0;

        _preferences.Remove(StateKey);
        _preferences.Remove(StateStartDateKey);
        _preferences.Remove(ReturnLinkKey);
        _preferences.Remove(StateParamsKey);
    }

    /// <summary>
    /// The index is incremented before the check. With queue ["42","T1"], the first call moves to 1
    /// and returns true, the second moves to 2 and returns false. After that, GetCurrentAssetId
    /// returns null.
    /// </summary>
    public bool MoveToNextAsset()
    {
        _currentAssetIndex++;
        return _currentAssetIndex < _assetQueue.Count;
    }

    public string GetCurrentAssetId()
    {
        return _currentAssetIndex < _assetQueue.Count ? _assetQueue[_currentAssetIndex] : null;
    }
    
    private void BuildAssetQueue()
    {
        _assetQueue.Clear();
        _currentAssetIndex = 0;

        if (StateParameters == null)
        {
            return;
        }
        
        // An AssetId of 0 means there is no vehicle. For example, AssetId 42 with trailers ["T1","
        // ",null] builds the queue ["42","T1"], because blank or null descriptions are dropped.
        var vehicle = StateParameters.AssetId != 0 ? new[] { StateParameters.AssetId.ToString() } : Array.Empty<string>();
        var trailers = StateParameters.TrailerDescriptions?
            .Where(t => !string.IsNullOrWhiteSpace(t))
            .ToList() ?? new List<string>();
        
        _assetQueue.AddRange(vehicle.Concat(trailers));
    }
}

/*
 * Drives the dashboard view model against a real local store and in-memory preferences, with
 * requests, language, navigation, popups and main-thread dispatch faked. Setup saves a vehicle and
 * two trailers, selects them, and enables repair approval for organisation 5. The faked requests
 * answer through their callback arguments with a critical latest inspection and two open issues.
 * The test then walks one session in order: initialise with an unfinished inspection held in
 * preferences, start the vehicle check and discard that inspection, start a trailer check, and
 * remove assets. Each step relies on the state left by the one before.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Tests.MobileData;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Controls.Labels.Enums;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels;
using Xunit;

namespace Tests.App;

/// <summary>
/// Tests in the same xUnit collection do not run in parallel, so tests sharing the store host
/// cannot interfere.
/// </summary>
[Collection("MobileData")]
public class DashboardTests
{
    [Fact]
    public async Task DashboardShowsTheSelectionAndStartsItsChecks()
    {
        using var host = new AppStoreHost();
        await host.Store.Vehicles.SaveAsync(new VehicleData { AssetId = 4, OrganisationId = 5, Description = "Truck", RegistrationNumber = "TR1" });
        await host.Store.Trailers.SaveAsync([new TrailerData { AssetId = 8, OrganisationId = 5, Description = "Box" }, new TrailerData { AssetId = 9, OrganisationId = 5, Description = "Tank" }]);
        // The key ends in the organisation id, matching the DriverAccount(5) built below.
        // ApprovePreviousRepairs is what later sends the vehicle check to the repair page.
        host.Preferences.SetLocalStorage("MaintenanceSettings5", new MaintenanceSettings { ApprovePreviousRepairs = true });
        var selection = new AssetSelectionService(NullLogger<AssetSelectionService>.Instance, host.Store, host.Preferences);
        selection.SetSelectedVehicle(4);
        selection.SetSelectedTrailers([8, 9]);

        var account = new DriverAccount(5);
        var language = Fake<ILanguageService>.Create(("Translate", a => a[0])).Object;
        // The handler calls the callback found at index 2 of the call's arguments with a
        // FailCritical inspection of asset 4. That inspection is what yields the Critical badge
        // after initialisation.
        var inspectionRequests = Fake<IInspectionRequests>.Create(("GetLatestInspection", a =>
        {
            ((Action<InspectionResultModel>)a[2])(new() { AssetId = 4, InspectionStatus = InspectionStatus.FailCritical, TemplateDescription = "Pre-trip" });
            return null;
        })).Object;
        // Two issues for the vehicle, only one awaiting approval. The repair badge asserted later
        // shows 1, not 2.
        var issueRequests = Fake<IOpenIssueRequest>.Create(("GetOpenIssues", a =>
        {
            ((Action<List<OpenIssueModel>>)a[2])([new() { AssetId = 4, Status = OpenIssueStatus.ApprovalRequired }, new() { AssetId = 4, Status = OpenIssueStatus.Open }]);
            return null;
        })).Object;
        var maintenance = new MaintenanceSettingsService(NullLogger<MaintenanceSettingsService>.Instance, null, host.Preferences);
        var openIssues = new OpenIssueService(issueRequests, null, account, maintenance, host.Store, null);
        var inspections = new InspectionService(NullLogger<InspectionService>.Instance, host.Store, inspectionRequests, account, language, host.Preferences, null, null);
        var (navigation, navigated) = Fake<INavigationService>.Create();
        var (popups, popup) = Fake<IPopupService>.Create(("Confirmation", a => Task.FromResult(ConfirmationResult.No)));
        // The main-thread fake runs each action at once, so property updates land before the
        // awaited calls return.
        var viewModel = new DashboardViewModel(NullLogger<DashboardViewModel>.Instance, navigation, language, selection,
            new AssetService(new VehicleService(null, host.Store), new TrailerService(null, host.Store)), inspections, openIssues, maintenance, account,
            popups, host.Preferences, Fake<IMainThreadService>.Create(("InvokeOnMainThread", a => { ((Action)a[0])(); return null; })).Object);

        // An unsubmitted inspection of the vehicle is offered to be completed.
        host.Preferences.SetLocalStorage("CurrentInspectionStart", DateTime.UtcNow.AddHours(-1));
        // Start time, asset and asset type together describe an unfinished inspection of vehicle
        // 4. With them set, the button reads "Continue check".
        host.Preferences.SetLocalStorage("CurrentInspectionAsset", new VehicleModel { AssetId = 4 });
        host.Preferences.SetLocalStorage("CurrentInspectionAssetType", AssetType.Vehicle);
        await viewModel.InitializeAsync();
        // Translate returns its key, so titles and button texts are the untranslated strings.
        Assert.Equal("Truck - TR1", viewModel.SelectedAsset.Title);
        Assert.Equal(("Continue check", true), (viewModel.VehicleCheckButtonText, viewModel.IsVehicleCheckButtonVisible));
        Assert.Equal(StatusBadgeType.Critical, viewModel.SelectedAssetStatus.StatusType);
        Assert.Equal(1, viewModel.SelectedAssetRepair.BadgeNumber);
        Assert.Equal(["Box", "Tank"], viewModel.SelectedTrailers.Select(x => x.SelectedAsset.Title));
        Assert.True(viewModel.ShowAddTrailerSection);

        // Discarded, the old record goes; with repairs awaiting approval the repair review opens first.
        openIssues.VehicleOpenIssuesApprovalRequired.Add(new() { AssetId = 4, Status = OpenIssueStatus.ApprovalRequired });
        // The confirmation fake answers No. Here that discards the unfinished inspection: its
        // start key is removed and a new check of the vehicle begins.
        await viewModel.StartVehicleCheckCommand.ExecuteAsync(null);
        Assert.Single(popup.Calls, c => c.Name == "Confirmation");
        Assert.False(host.Preferences.ContainsKey("CurrentInspectionStart"));
        // With a repair awaiting approval the last navigation is to AssetRepairPage, and the
        // current inspection asset is already set to vehicle 4.
        Assert.Equal(("AssetRepairPage", AssetType.Vehicle, 4L), (navigated.Calls.Last().Args[0], inspections.CurrentInspectionAssetType, inspections.CurrentInspectionAsset.AssetId));

        // Execute is not awaited, so the test polls until navigation reaches the inspection type
        // page before checking the trailer was made current.
        viewModel.SelectedTrailers[1].StartTrailerCheckCommand.Execute(viewModel.SelectedTrailers[1]);
        await MobileDataHost.WaitUntil(() => Task.FromResult(navigated.Calls.Last().Args[0] is "InspectionTypePage"));
        Assert.Equal(("InspectionTypePage", AssetType.Trailer, 9L), (navigated.Calls.Last().Args[0], inspections.CurrentInspectionAssetType, inspections.CurrentInspectionAsset.AssetId));

        // Removing a trailer, then the vehicle, updates the dashboard through the selection.
        viewModel.RemoveAssetCommand.Execute(viewModel.SelectedTrailers[0]);
        await MobileDataHost.WaitUntil(() => Task.FromResult(viewModel.SelectedTrailers.Count == 1));
        // A null argument removes the vehicle rather than a trailer.
        viewModel.RemoveAssetCommand.Execute(null);
        await MobileDataHost.WaitUntil(() => Task.FromResult(viewModel.SelectedAsset is null));
        // Only trailer 9 remains when read back from the selection service, so the removals went
        // through it.
        Assert.Equal([9L], selection.GetSelectedTrailers());
        Assert.False(viewModel.IsVehicleCheckButtonVisible);
    }
}

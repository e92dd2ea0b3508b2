/*
 * Tests the inspection history screen. The selected vehicle's inspections are listed newest first,
 * shown five at a time, grouped by day, and each carries a sync label. The faked request answers
 * with six synced inspections and one record not yet synced. The test then expands the list, sends
 * a sync-status message, opens two records, and finally clears the organisation's history setting
 * and refreshes. Later assertions depend on the list state left by earlier steps.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging.Abstractions;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Messages;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels;
using Xunit;
using Status = ValroLio.VehicleInspection.Mobile.Enums.InspectionStatus;

namespace Tests.App;

[Collection("MobileData")]
public class HistoryTests
{
    [Fact]
    public async Task HistoryListsTheSelectedAssetsInspectionsAndOpensARecord()
    {
        using var host = new AppStoreHost();
        await host.Store.Vehicles.SaveAsync(new VehicleData { AssetId = 4, OrganisationId = 5, Description = "Truck" });
        // A weekly history period lets the asset appear. The empty settings applied at the end
        // leave no assets.
        host.Preferences.SetLocalStorage("MaintenanceSettings5", new MaintenanceSettings { InspectionHistoryPeriod = InspectionHistoryPeriod.Weekly });
        var selection = new AssetSelectionService(NullLogger<AssetSelectionService>.Instance, host.Store, host.Preferences);
        selection.SetSelectedVehicle(4);

        // Six synced inspections a day apart (the oldest a summary without steps) and one waiting to sync, on the day of the first.
        var noon = DateTime.UtcNow.Date.AddHours(12);
        // Ids 1 to 6 get InspectionIds 101 to 106 and completion 1 to 6 days back. Only the sixth
        // has null Steps, marking it as a summary.
        var history = Enumerable.Range(1, 6).Select(i => new InspectionResultModel
        {
            Id = i, InspectionId = 100 + i, AssetId = 4, DateTimeCompleted = noon.AddDays(-i), TemplateDescription = "Pre-trip",
            InspectionStatus = Status.Pass, Steps = i == 6 ? null : [new()]
        }).Append(new() { Id = 7, AssetId = 4, DateTimeCompleted = noon.AddDays(-1).AddHours(1), InspectionStatus = Status.FailCritical, Steps = [new()] }).ToList();
        // The summary callback sits at argument index 4 and the single-inspection callback at
        // index 2. GetInspection always answers with history[5], the record with id 6.
        var (requests, requested) = Fake<IInspectionRequests>.Create(
            ("GetLastSyncedInspectionSummaries", a => { ((Action<List<InspectionResultModel>>)a[4])(history); return null; }),
            ("GetInspection", a => { ((Action<InspectionResultModel>)a[2])(history[5]); return null; }));
        var account = new DriverAccount(5);
        var language = Fake<ILanguageService>.Create(("Translate", a => a[0])).Object;
        var inspections = new InspectionService(NullLogger<InspectionService>.Instance, host.Store, requests, account, language, host.Preferences,
            Fake<IGlobalPreferences>.Create().Object, null);
        var (navigation, navigated) = Fake<INavigationService>.Create();
        var viewModel = new HistoryViewModel(NullLogger<HistoryViewModel>.Instance, navigation, language, selection, inspections,
            new MaintenanceSettingsService(NullLogger<MaintenanceSettingsService>.Instance, null, host.Preferences), account, host.Preferences,
            Fake<IMainThreadService>.Create(("InvokeOnMainThread", a => { ((Action)a[0])(); return null; })).Object);

        await viewModel.InitializeAsync();
        viewModel.IsInitialized = true;
        var asset = Assert.Single(viewModel.HistoryAssets);
        viewModel.SelectHistoryAssetCommand.Execute(asset);
        // Flattens the day groups in display order, so the indexes below refer to on-screen
        // positions.
        InspectionHistoryModel[] Shown() => asset.GroupedInspectionHistories.SelectMany(g => g.Items).ToArray();

        // Newest first, five at a time, grouped by day; all on request.
        Assert.True(asset.IsSelected && asset.HasMoreHistory);
        // Record 7 leads because it is an hour later than record 1 on the same day. Records 5 and
        // 6 fall beyond the first five.
        Assert.Equal([7L, 1, 2, 3, 4], Shown().Select(x => x.Id));
        Assert.Equal(("Waiting to sync", "Synced"), (Shown()[0].SyncStatus, Shown()[1].SyncStatus));
        viewModel.ShowAllHistoryCommand.Execute(asset);
        // After show-all, all seven records appear in six day groups, since records 7 and 1 share
        // a day.
        Assert.Equal(7, Shown().Length);
        Assert.Equal(6, asset.GroupedInspectionHistories.Count);

        // The label changes right after Send, with no await, so the refresh happens during the
        // send.
        WeakReferenceMessenger.Default.Send(new RefreshInspectionSyncStatusMessage(new RefreshInspectionSyncStatusPayload { InspectionId = 7, AssetId = 4 }));
        Assert.Equal("Synced", Shown()[0].SyncStatus);

        // A record opens by its local id; a summary is fetched whole first.
        await viewModel.InspectionSelectedCommand.ExecuteAsync(Shown()[1]);
        // Navigation passes the local Id as a string, not the server InspectionId 101.
        Assert.Equal("1", ((Dictionary<string, object>)navigated.Calls.Last().Args[1])["InspectionId"]);
        // The record that GetInspection returns now has steps, as a whole record would.
        history[5].Steps = [new()];
        await viewModel.InspectionSelectedCommand.ExecuteAsync(Shown()[6]);
        // Opening the stepless summary fetches it by its server InspectionId 106, while navigation
        // below still uses the local id 6.
        Assert.Equal(106L, requested.Calls.Single(c => c.Name == "GetInspection").Args[1]);
        Assert.Equal(("InspectionRecordPage", "6"), (navigated.Calls.Last().Args[0], ((Dictionary<string, object>)navigated.Calls.Last().Args[1])["InspectionId"]));

        // An organisation that keeps no history shows no assets.
        host.Preferences.SetLocalStorage("MaintenanceSettings5", new MaintenanceSettings());
        // Refresh rereads the settings, and with no history period no assets are listed.
        await viewModel.RefreshCommand.ExecuteAsync(null);
        Assert.Empty(viewModel.HistoryAssets);
    }
}

/*
 * Tests vehicle selection. The list loads through a faked request that reads the real local store,
 * and a search string filters it. A pick updates the selection, ends the external inspection
 * workflow and closes the modal. Adding an unmanaged vehicle prompts for a description. A name
 * matching an existing vehicle asks for confirmation first, and a new one is saved as locally
 * created and selected.
 */
using Microsoft.Extensions.Logging.Abstractions;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Controls.Popups.Models;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using Xunit;

namespace Tests.App;

[Collection("MobileData")]
public class VehicleSelectTests
{
    [Fact]
    public async Task DriverPicksAVehicleFromTheFilteredListOrAddsAnUnmanagedOne()
    {
        using var host = new AppStoreHost();
        // Vehicle 3, the only one with a SiteId, is absent from the list asserted below.
        await host.Store.Vehicles.SaveAsync([
            new VehicleData { AssetId = 1, OrganisationId = 5, Description = "Bus", FleetNumber = "F1", LastUsed = DateTime.UtcNow.AddDays(-1) },
            new VehicleData { AssetId = 2, OrganisationId = 5, Description = "Van", RegistrationNumber = "AB-12", LastUsed = DateTime.UtcNow },
            new VehicleData { AssetId = 3, OrganisationId = 5, SiteId = 9, Description = "Other site" }]);
        // AddUnmanagedAssets is what makes the add-vehicle option visible.
        host.Preferences.SetLocalStorage("MaintenanceSettings5", new MaintenanceSettings { AddUnmanagedAssets = true });
        var selection = new AssetSelectionService(NullLogger<AssetSelectionService>.Instance, host.Store, host.Preferences);
        // Argument 0 is the organisation id. The handler converts stored records to screen models,
        // waits for the success callback at index 1, then calls the completion callback at index
        // 2.
        var requests = Fake<IVehicleRequests>.Create(("GetVehicles", a =>
        {
            ((Func<List<VehicleModel>, Task>)a[1])(host.Store.Vehicles.SelectByOrganisationAsync((long)a[0]).Result.ToUIModelCollection()).Wait();
            ((Action)a[2])();
            return null;
        })).Object;
        var account = new DriverAccount(5);
        var language = Fake<ILanguageService>.Create(("Translate", a => a[0])).Object;
        var (navigation, navigated) = Fake<INavigationService>.Create();
        // Captured by the Prompt fake, so reassigning it changes the next answer.
        var prompt = "Bus";
        var (popups, popup) = Fake<IPopupService>.Create(("Prompt", a => Task.FromResult(prompt)), ("Confirmation", a => Task.FromResult(ConfirmationResult.No)));
        var inspections = new InspectionService(NullLogger<InspectionService>.Instance, host.Store, null, account, language, host.Preferences, null, null);
        // Turned on so the pick can be seen to switch it off.
        inspections.SetExternalInspection(true);
        var viewModel = new VehicleSelectViewModel(navigation, language, new AssetService(new VehicleService(requests, host.Store), null), selection,
            NullLogger<VehicleSelectViewModel>.Instance, account, host.Preferences, null, null, popups, null,
            new MaintenanceSettingsService(NullLogger<MaintenanceSettingsService>.Instance, null, host.Preferences),
            Fake<IMainThreadService>.Create(("InvokeOnMainThread", a => { ((Action)a[0])(); return null; })).Object, inspections);

        await viewModel.InitializeAsync();
        Assert.True(viewModel.ShowAddVehicle);
        // Van, used today, sorts before Bus, used yesterday. Bus has no registration, so its title
        // is the description alone.
        Assert.Equal(["Van - AB-12", "Bus"], viewModel.AssetDisplayList.Select(x => x.Title));
        // "ab12" matches "AB-12", so the filter ignores case and the hyphen.
        viewModel.FilterString = "ab12";
        await viewModel.FilterStringChangedCommand.ExecuteAsync(null);
        Assert.Equal(["Van - AB-12"], viewModel.AssetDisplayList.Select(x => x.Title));

        // Picking a vehicle selects it, stamps it as used, ends the external workflow and closes the list.
        await viewModel.SelectAssetCommand.ExecuteAsync(viewModel.AssetDisplayList[0]);
        Assert.Equal(2, selection.GetSelectedVehicleId());
        Assert.False(inspections.GetExternalInspection());
        Assert.Contains(navigated.Calls, c => c.Name == "PopModalAsync");

        // An existing description asks first; declined, nothing changes. A new one is created locally and picked.
        await viewModel.AddVehicleCommand.ExecuteAsync(null);
        Assert.Single(popup.Calls, c => c.Name == "Confirmation");
        Assert.Equal(2, selection.GetSelectedVehicleId());
        // The surrounding spaces are trimmed from the saved description.
        prompt = " Spare van ";
        await viewModel.AddVehicleCommand.ExecuteAsync(null);
        var added = await selection.GetSelectedVehicleAsync();
        Assert.Equal(("Spare van", true), (added.Description, added.IsLocallyCreated));
    }
}

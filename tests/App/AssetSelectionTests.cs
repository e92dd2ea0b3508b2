/*
 * Runs the trailer pick list and the selection service over a real AppStoreHost store. Fakes stand
 * in for the other services: Translate echoes its key, and InvokeOnMainThread runs its action at
 * once, so list updates are done before each awaited command returns. The first test checks
 * filtering, each sort order, the saved sort type and clearing. The second checks that a cleared
 * trailer selection stays empty after a vehicle is chosen.
 */
using Microsoft.Extensions.Logging.Abstractions;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Mobile.Converters;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using Xunit;

namespace Tests.App;

/// <summary>
/// xUnit runs the tests of one collection one after another, never in parallel with each other.
/// </summary>
[Collection("MobileData")]
public class AssetSelectionTests
{
    [Fact]
    public async Task TrailerPickListFiltersBySiteAndTextAndSortsByTheStoredSortType()
    {
        using var host = new AppStoreHost();
        var now = DateTime.UtcNow;
        // Trailers 1 and 4 are in organisation 5 at site 1, trailer 2 is at site 2, trailer 3 has
        // site 0 and was made locally, and trailer 5 is in organisation 6.
        await host.Store.Trailers.SaveAsync([
            new TrailerData { AssetId = 1, OrganisationId = 5, SiteId = 1, Description = "Flatbed", RegistrationNumber = "AB-12", FleetNumber = "F2", LastUsed = now.AddDays(-1) },
            new TrailerData { AssetId = 2, OrganisationId = 5, SiteId = 2, Description = "Another site", FleetNumber = "F0" },
            new TrailerData { AssetId = 3, OrganisationId = 5, SiteId = 0, Description = "Box", FleetNumber = "F1", IsLocallyCreated = true },
            new TrailerData { AssetId = 4, OrganisationId = 5, SiteId = 1, Description = "Curtain", RegistrationNumber = "CD34", FleetNumber = "F3", LastUsed = now },
            new TrailerData { AssetId = 5, OrganisationId = 6, SiteId = 1, Description = "Other organisation" }]);
        var selection = new AssetSelectionService(NullLogger<AssetSelectionService>.Instance, host.Store, host.Preferences);
        selection.SetSelectedTrailerSortType(AssetSortType.ByDescription);
        selection.SetSelectedTrailers([4]);

        // The trailer request answers from the store, as it does offline.
        var requests = Fake<ITrailerRequests>.Create(("GetTrailers", a =>
        {
            ((Func<List<TrailerModel>, Task>)a[1])(host.Store.Trailers.SelectByOrganisationAsync((long)a[0]).Result.ToUIModelCollection()).Wait();
            ((Action)a[2])();
            // GetTrailers gets the organisation id, a success callback and a final action, and
            // this answer runs both before it returns.
            return null;
        })).Object;
        var trailers = new TrailerService(requests, host.Store);
        var account = new DriverAccount(5);
        // With site 1, the expected rows keep trailers 1 and 4 and the site 0 trailer 3, but not
        // trailer 2 or trailer 5.
        account.SelectedAccount.DriverProfile.SiteId = 1;
        var viewModel = new TrailerSelectViewModel(Fake<INavigationService>.Create().Object, Fake<ILanguageService>.Create(("Translate", a => a[0])).Object,
            new AssetService(null, trailers), selection, NullLogger<VehicleSelectViewModel>.Instance, account, host.Preferences,
            Fake<ITimeZoneService>.Create().Object, null, null, null, trailers, Fake<IMainThreadService>.Create(("InvokeOnMainThread", a => { ((Action)a[0])(); return null; })).Object,
            Fake<IMaintenanceSettingsService>.Create().Object);
        // Trailer 4 was selected before start-up, so it shows as "Curtain - CD34*". Box has no
        // registration, so its title is just "Box".
        string[] Rows() => viewModel.AssetDisplayList.Select(x => $"{x.Title}{(x.IsSelected ? "*" : "")}").ToArray();

        await viewModel.InitializeAsync();
        Assert.Equal(["Box", "Curtain - CD34*", "Flatbed - AB-12"], Rows());

        viewModel.SelectedAssetSortOption = viewModel.AssetSortOptions.Single(x => x.AssetSortType == AssetSortType.ByMostRecentlyUsed);
        await viewModel.SortOptionChangedCommand.ExecuteAsync(null);
        // Curtain was used now and Flatbed a day ago, and Box, with no LastUsed, comes last.
        Assert.Equal(["Curtain - CD34*", "Flatbed - AB-12", "Box"], Rows());

        // Managed trailers first, then by fleet number.
        viewModel.SelectedAssetSortOption = viewModel.AssetSortOptions.Single(x => x.AssetSortType == AssetSortType.ByFleetNumber);
        await viewModel.SortOptionChangedCommand.ExecuteAsync(null);
        // By fleet number Box (F1) would lead, but as a locally made trailer it follows F2 and F3.
        Assert.Equal(["Flatbed - AB-12", "Curtain - CD34*", "Box"], Rows());
        // A new service over the same store and preferences reads back the choice made through the
        // view model.
        Assert.Equal(AssetSortType.ByFleetNumber, new AssetSelectionService(NullLogger<AssetSelectionService>.Instance, host.Store, host.Preferences).GetSelectedTrailerSortType());

        // The filter ignores case and punctuation and looks at description, registration and fleet number.
        viewModel.FilterString = "ab 12";
        await viewModel.FilterStringChangedCommand.ExecuteAsync(null);
        // "ab 12" matches "AB-12" but not "CD34".
        Assert.Equal(["Flatbed - AB-12"], Rows());
        viewModel.FilterString = "f1";
        await viewModel.FilterStringChangedCommand.ExecuteAsync(null);
        Assert.Equal(["Box"], Rows());

        // Filtering hides rows without changing the selection, which still holds trailer 4.
        Assert.Equal([4L], (await selection.GetSelectedTrailersAsync()).Select(x => x.AssetId));
        selection.ClearSelections();
        // After ClearSelections the sort type reads as the enum's zero value.
        Assert.Equal((AssetSortType)0, selection.GetSelectedTrailerSortType());
        Assert.Empty(await selection.GetSelectedTrailersAsync());
    }

    [Fact]
    public async Task ClearedSelectionStaysClearedWhenAVehicleIsChosenNext()
    {
        using var host = new AppStoreHost();
        await host.Store.Trailers.SaveAsync([new TrailerData { AssetId = 4, OrganisationId = 5, Description = "Curtain" }]);
        var selection = new AssetSelectionService(NullLogger<AssetSelectionService>.Instance, host.Store, host.Preferences);
        selection.SetSelectedVehicle(1);
        selection.SetSelectedTrailers([4]);

        selection.ClearSelections();
        selection.SetSelectedVehicle(2);

        // The vehicle chosen after clearing is kept, and trailer 4, picked before the clear, does
        // not come back.
        Assert.Equal(2, selection.GetSelectedVehicleId());
        Assert.Empty(await selection.GetSelectedTrailersAsync());
    }
}

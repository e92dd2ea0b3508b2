/*
 * Exercises the local store's data classes directly through AppStoreHost. The tests check how
 * saves merge with rows already stored, how lookups filter by organisation, asset, description and
 * date range, and what ClearAllData removes. Each test makes its own host and uses only the store
 * and its preferences, with no view model or fake in between.
 */
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.VehicleInspection.Mobile.Data;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Models.Enums;
using ValroLio.VehicleInspection.Mobile.Preferences;
using Xunit;

namespace Tests.App;

/// <summary>
/// Shares the collection name with the inspection tests, so the two classes never run at the same
/// time.
/// </summary>
[Collection("MobileData")]
public class StoreQueryTests
{
    [Fact]
    public async Task VehicleSavesKeepDeviceValuesAndLookupsFilterByOrganisationAndDescription()
    {
        using var host = new AppStoreHost();
        var vehicles = host.Store.Vehicles;
        // A UTC time. It is compared after ToUniversalTime below, so the check holds whatever kind
        // the store reads the date back with.
        var used = new DateTime(2024, 5, 1, 8, 0, 0, DateTimeKind.Utc);
        // The vehicle is first saved as made on the device, then its LastUsed is set and saved on
        // its own.
        await vehicles.SaveAsync([new VehicleData { AssetId = 1, Description = "VAN 3", OrganisationId = 5 }], isLocallyCreated: true);
        var stored = await vehicles.SelectVehicleByIdAsync(1);
        stored.LastUsed = used;
        await vehicles.SaveAsync(stored);

        // A server refresh repeats asset 1 (last copy wins) and adds one of another organisation.
        await vehicles.SaveAsync([new VehicleData { AssetId = 1, Description = "old", OrganisationId = 5 }, new VehicleData { AssetId = 1, Description = "Van 3", OrganisationId = 5 },
            new VehicleData { AssetId = 2, Description = "Truck", OrganisationId = 6 }], updateLastSync: true);

        var van = Assert.Single(await vehicles.SelectByOrganisationAsync(5));
        // The refresh takes the server's description but keeps the device's LastUsed and
        // IsLocallyCreated. Organisation 5 is left with a single vehicle.
        Assert.Equal(("Van 3", used, true), (van.Description, van.LastUsed?.ToUniversalTime(), van.IsLocallyCreated));
        // The description lookup ignores case and is not limited to an organisation: "TRUCK" finds
        // asset 2 of organisation 6.
        Assert.Equal(2, (await vehicles.SelectVehicleByDescriptionAsync("TRUCK")).AssetId);
        Assert.Null(await vehicles.SelectVehicleByDescriptionAsync("Bus"));
        // updateLastSync records the vehicle sync time in the DataLastSynced preference.
        Assert.NotEqual(DateTime.MinValue, host.Preferences.TryGetLocalStorage<DataLastSynced>("DataLastSynced").GetLastSynced(DataCategory.Vehicles));
        var created = new VehicleData { Description = "Hired" };
        await vehicles.SaveAsync(created);
        // A vehicle saved with AssetId 0 gets an id set on the object passed in.
        Assert.NotEqual(0, created.AssetId);
        Assert.Equal("Hired", (await vehicles.SelectVehicleByIdAsync(created.AssetId)).Description);
    }

    [Fact]
    public async Task AVehicleSyncKeepsALocallyCreatedVehicleAndItsInspections()
    {
        using var host = new AppStoreHost();
        await host.Store.Vehicles.SaveAsync([new VehicleData { AssetId = 7, Description = "Hired van", OrganisationId = 5 }], isLocallyCreated: true);
        await host.Store.Inspections.InsertOrReplaceAsync([new InspectionResultData { AssetId = 7, OrganisationId = 5, DateTimeCompleted = DateTime.UtcNow }]);

        // The server's list never holds a vehicle made on the device.
        await host.Store.Vehicles.RemoveUnlinkedVehicles([new VehicleData { AssetId = 1, OrganisationId = 5 }]);

        // Vehicle 7 is kept, along with its inspection, although the server's list has only asset
        // 1.
        Assert.NotNull(await host.Store.Vehicles.SelectVehicleByIdAsync(7));
        Assert.Single(await host.Store.Inspections.SelectByAssetAsync(5, 7));
    }

    [Fact]
    public async Task EachMediaItemOfAnOrganisationIsStoredApart()
    {
        using var host = new AppStoreHost();
        var photo = await host.Store.Media.InsertAsync(new MediaBaseData { OrganisationId = 5, EntityId = 1, FileName = "tyre.jpg" });
        var thumbnail = await host.Store.Media.InsertAsync(new MediaBaseData { OrganisationId = 5, EntityId = 1, FileName = "tyre.jpg", IsThumbnail = true });

        // The same organisation, entity and file name, saved once as a photo and once as a
        // thumbnail, give two rows rather than one replacing the other.
        Assert.NotEqual(photo, thumbnail);
    }

    [Fact]
    public async Task OpenIssuesAndCommentsAreFoundByOrganisationAssetAndIssue()
    {
        using var host = new AppStoreHost();
        var issues = host.Store.OpenIssue;
        // Issues 1 and 3 share asset 9 but belong to organisations 5 and 6.
        await issues.SaveAsync([new OpenIssueData { OpenIssueId = 1, OrganisationId = 5, AssetId = 9, StepName = "Brakes", MediaPaths = ["a.jpg"] },
            new OpenIssueData { OpenIssueId = 2, OrganisationId = 5, AssetId = 8, StepName = "Lights" },
            new OpenIssueData { OpenIssueId = 3, OrganisationId = 6, AssetId = 9, StepName = "Horn" }]);
        // A later copy of issue 1 keeps the photos already stored with it.
        await issues.SaveAsync([new OpenIssueData { OpenIssueId = 1, OrganisationId = 5, AssetId = 9, StepName = "Brakes", MediaPaths = ["b.jpg"] }]);

        // Only issue 1 matches organisation 5 and asset 9.
        var forAsset = Assert.Single(await issues.GetOpenIssueByIdAsync(5, 9));
        // The new paths come first, followed by those already stored.
        Assert.Equal(["b.jpg", "a.jpg"], forAsset.MediaPaths);
        Assert.Equal("Horn", (await issues.SelectByIdAsync(6, 3)).StepName);
        // Issue 3 exists but not under organisation 5, so the lookup by organisation and id finds
        // nothing.
        Assert.Null(await issues.SelectByIdAsync(5, 3));

        await host.Store.CommentStore.SaveAsync([new OpenIssueCommentData { CommentId = 1, OpenIssueId = 1, CommentText = "Fixed" }, new OpenIssueCommentData { CommentId = 2, OpenIssueId = 2, CommentText = "Not yet" }]);
        // Comments are looked up by issue id, and only comment 1 belongs to issue 1.
        Assert.Equal("Fixed", Assert.Single(await host.Store.CommentStore.GetOpenIssueCommentsByIdAsync(1)).CommentText);

        // ClearAllData empties both the issues and their comments.
        await host.Store.ClearAllData();
        Assert.Empty(await issues.GetOpenIssueByIdAsync(5, 9));
        Assert.Empty(await host.Store.CommentStore.GetOpenIssueCommentsByIdAsync(1));
    }

    [Fact]
    public async Task InspectionHistoryIsTakenByDateRangeWithStepLessSummariesAsFallback()
    {
        using var host = new AppStoreHost();
        var inspections = host.Store.Inspections;
        var day = new DateTime(2024, 5, 10, 12, 0, 0, DateTimeKind.Utc);
        // Builds a result with the given number of steps; 0 gives a result with no steps.
        InspectionResultData Result(long asset, DateTime completed, int steps, long org = 5) => new()
        {
            AssetId = asset, OrganisationId = org, DateTimeCompleted = completed, TemplateDescription = "Pre trip",
            Steps = Enumerable.Range(1, steps).Select(i => new StepResultData { StepLibraryId = i }).ToList(),
        };
        // Organisation 5 has results for asset 1 at day, day−1 and day−30, and for asset 2 at
        // day−40 and day−50. The day result of organisation 6 must not show up.
        await inspections.InsertOrReplaceAsync([Result(1, day, 2), Result(1, day.AddDays(-1), 1), Result(1, day.AddDays(-30), 1),
            Result(2, day.AddDays(-40), 0), Result(2, day.AddDays(-50), 3), Result(1, day, 1, org: 6)]);

        // The range runs from day−7 to day+1h, which takes in day and day−1 only.
        var range = new InspectionDateRangeFilter { StartDate = day.AddDays(-7), EndDate = day.AddHours(1) };
        // Asset 1 comes back first although the list asks for asset 2 first. Asset 2's fallback is
        // its day−40 result, the newer of its two and the one without steps.
        var found = await inspections.SelectByOrganizationAndDateRangesAsync(5, [2, 1], range);

        // Asset 1: its two results in range, newest first; asset 2 has none in range, so its step-less summary.
        Assert.Equal([(1L, day), (1L, day.AddDays(-1)), (2L, day.AddDays(-40))], found.Select(x => (x.AssetId, x.DateTimeCompleted.ToUniversalTime())));
        // An empty asset list gives no results, not all of the organisation's.
        Assert.Empty(await inspections.SelectByOrganizationAndDateRangesAsync(5, [], range));
        Assert.Equal(day, (await inspections.SelectLatestByAssetAsync(5, 1)).DateTimeCompleted.ToUniversalTime());
        // Counts all three results of asset 1 in organisation 5, in range or not; the organisation
        // 6 result is left out.
        Assert.Equal(3, (await inspections.SelectByAssetAsync(5, 1)).Count);
    }
}

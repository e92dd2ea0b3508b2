/*
 * Walks a driver through repairs awaiting approval before an inspection. The repair list shows the
 * current vehicle's issues, each review page is built from the arguments of the navigation the tap
 * produced, and declines and approvals go out through a faked request whose calls are recorded.
 * Settings require a comment on a failed repair and make photos optional. The local helper repeats
 * tap, page setup and decision for one row. Once both rows are decided, reactivating the list
 * shows their outcomes and allows proceeding to the inspection type page.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Tests.Languaging;
using ValroLio.Mobile.Authentication.Extensions;
using ValroLio.Mobile.Controls.ListItems.Enums;
using ValroLio.Mobile.Controls.Popups.Service;
using ValroLio.Mobile.Core.Services.Interfaces;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Models;
using ValroLio.VehicleInspection.Mobile.Preferences;
using ValroLio.VehicleInspection.Mobile.Services;
using ValroLio.VehicleInspection.Mobile.Services.Interfaces;
using ValroLio.VehicleInspection.Mobile.Services.Network.Interfaces;
using ValroLio.VehicleInspection.Mobile.ViewModels.Assets;
using Xunit;
using AssetType = ValroLio.VehicleInspection.Mobile.Models.Enums.AssetType;
using IssueStatus = ValroLio.VehicleInspection.Mobile.Enums.OpenIssueStatus;

namespace Tests.App;

public class RepairReviewTests
{
    [Fact]
    public async Task DriverDeclinesAndApprovesTheRepairsThenProceedsToTheInspection()
    {
        // In-memory preferences only. The open-issue and inspection services get null instead of a
        // local store.
        var preferences = new MemoryPreferences();
        preferences.SetLocalStorage("MaintenanceSettings5", new MaintenanceSettings { ApprovePreviousRepairs = true, CommentRequirement = CommentRequirement.OnFail, PhotoRequirement = PhotoRequirement.Optional });
        var account = new DriverAccount(5);
        var language = Fake<ILanguageService>.Create(("Translate", a => a[0])).Object;
        var (navigation, navigated) = Fake<INavigationService>.Create();
        var (popups, popup) = Fake<IPopupService>.Create();
        var (requests, sent) = Fake<IOpenIssueRequest>.Create();
        // Echoes the requested issue id (argument 1) into a single comment, so every review page
        // loads exactly one comment.
        var comments = Fake<ICommentRequest>.Create(("GetOpenIssueComments", a =>
        {
            ((Action<List<OpenIssueCommentModel>>)a[2])([new() { OpenIssueId = (long)a[1], CommentText = "Pads replaced", DateTimeUpdated = DateTime.UtcNow }]);
            return null;
        })).Object;
        var maintenance = new MaintenanceSettingsService(NullLogger<MaintenanceSettingsService>.Instance, null, preferences);
        var openIssues = new OpenIssueService(requests, comments, account, maintenance, null, null);
        OpenIssueModel Issue(long id, long assetId, string step) => new() { OpenIssueId = id, AssetId = assetId, StepName = step, Status = IssueStatus.ApprovalRequired, Comments = [] };
        // Issue 3 belongs to asset 8, not the current vehicle 9. It is left out of the list and
        // stays in the approval list after both decisions.
        openIssues.VehicleOpenIssuesApprovalRequired.AddRange([Issue(1, 9, "Brakes"), Issue(2, 9, "Lights"), Issue(3, 8, "Horn")]);
        // The initialiser sets the current asset directly rather than through preferences.
        var inspections = new InspectionService(NullLogger<InspectionService>.Instance, null, null, account, language, preferences, null, null)
        {
            CurrentInspectionAsset = new VehicleModel { AssetId = 9, Description = "Van", RegistrationNumber = "AB12" },
            CurrentInspectionAssetType = AssetType.Vehicle,
        };
        var repairs = new AssetRepairViewModel(NullLogger<AssetRepairViewModel>.Instance, navigation, language, openIssues, inspections, Fake<ITimeZoneService>.Create().Object);
        var mainThread = Fake<IMainThreadService>.Create(("InvokeOnMainThread", a => { ((Action)a[0])(); return null; })).Object;

        // A fresh review view model per call stands in for a new page. Its query attributes come
        // from the tap's navigation arguments, so the tapped row decides which issue is reviewed.
        async Task Review(int row, string comment, bool approve)
        {
            await repairs.OpenIssueTappedCommand.ExecuteAsync(repairs.OpenIssueListItems[row]);
            var (route, args) = navigated.Calls.Last();
            Assert.Equal("ReviewAssetRepairPage", args[0]);
            var review = new ReviewAssetRepairViewModel(NullLogger<ReviewAssetRepairViewModel>.Instance, navigation, language, openIssues, maintenance, account, null, mainThread, popups);
            review.ApplyQueryAttributes((Dictionary<string, object>)args[1]);
            await review.InitializeAsync();
            Assert.Equal("Pads replaced", Assert.Single(review.Comments).Comment);
            review.CommentText = comment;
            await (approve ? review.ApproveCommand : review.DeclineCommand).ExecuteAsync(null);
        }

        // Activation loads the list for vehicle 9. Proceeding starts disabled while both repairs
        // are undecided.
        await repairs.OnActivatedAsync(CancellationToken.None);
        Assert.Equal(["Brakes", "Lights"], repairs.OpenIssueListItems.Select(x => x.Title));
        Assert.Equal("Van - AB12", repairs.SelectedAsset.Title);
        Assert.False(repairs.CanProceed);

        // Declining needs a comment when the organisation asks for one on a failed repair.
        await Review(0, "", approve: false);
        // A decline with an empty comment raises one Alert, and no decline request is sent.
        Assert.Single(popup.Calls, c => c.Name == "Alert");
        Assert.DoesNotContain(sent.Calls, c => c.Name == "DeclineOpenIssue");
        // The retry with a comment is what produces the single decline request checked below.
        await Review(0, "Still squeaks", approve: false);
        // Approval goes through without a comment, since the required comment applied to the
        // decline.
        await Review(1, "", approve: true);

        // Single also proves each request was sent exactly once.
        var declined = (OpenIssueModel)sent.Calls.Single(c => c.Name == "DeclineOpenIssue").Args[0];
        var approved = (OpenIssueModel)sent.Calls.Single(c => c.Name == "ApproveOpenIssue").Args[0];
        // A declined repair returns to Open carrying the driver's comment. An approved one becomes
        // Resolved.
        Assert.Equal((1L, IssueStatus.Open, "Still squeaks"), (declined.OpenIssueId, declined.Status, declined.Comments.Single().CommentText));
        Assert.Equal((2L, IssueStatus.Resolved), (approved.OpenIssueId, approved.Status));
        // Both decided issues have left the shared approval list.
        Assert.Equal([3L], openIssues.VehicleOpenIssuesApprovalRequired.Select(x => x.OpenIssueId));

        // Reactivated, the list still shows both rows: Pending for the declined one, with its
        // comment as the note, and Ok for the approved one.
        await repairs.OnActivatedAsync(CancellationToken.None);
        Assert.Equal([ActionStatusType.Pending, ActionStatusType.Ok], repairs.OpenIssueListItems.Select(x => x.ActionStatus));
        Assert.Equal("Still squeaks", repairs.OpenIssueListItems[0].Note);
        Assert.True(repairs.CanProceed);
        await repairs.ProceedToInspectionCommand.ExecuteAsync(null);
        // Proceeding uses GoToAsync to the inspection type page.
        Assert.Equal(("GoToAsync", "InspectionTypePage"), (navigated.Calls.Last().Name, navigated.Calls.Last().Args[0]));
    }
}

using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using Tests.Start;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Synchronization;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Pages;
using ValroLio.VehicleInspection.Mobile.Pages.Assets;
using Xunit;

namespace Tests.History;

/// <summary>J9: the repairs of the vehicle about to be checked are approved or declined; the decision goes to the servers through the sync queue.</summary>
[Collection("Start")]
public sealed class RepairReviewTests
{
    // The seed's repaired tyre (issue 8001) on the Volvo, opened from the dashboard's vehicle check.
    static async Task<Phone> OnRepairAsync()
    {
        var phone = await Phone.OnDashboardAsync();
        await phone.TapAsync("[+]");
        await phone.TapAsync("- Volvo FH 460*", s => s.Page is AssetSelectPage);
        await phone.TapAsync("[Vehicle check]", s => s.Page is DashboardPage && Phone.Number(s, "Repairs*") > 0);
        await phone.TapAsync("- Tyres*", s => s.Page is AssetRepairPage);
        await phone.SettleAsync(s => s.Page is ReviewAssetRepairPage && Phone.Number(s, "- 4 May 2024, 15:30 | Nearside front tyre replaced.") > 0);
        return phone;
    }

    // The sync queue's entry for issue 8001 once its send has ended (synced or failed).
    static async Task<SyncCache> SentAsync(Phone phone)
    {
        var queue = phone.Host.Services.GetRequiredService<ISyncStore<SyncCache>>();
        SyncCache sent = null;
        for (var end = DateTime.UtcNow.AddSeconds(15); DateTime.UtcNow < end; await Task.Delay(100))
            if ((sent = await queue.SelectByRecordIdAsync("OpenIssueData", 8001)) is { Synced: true } or { LastStatus: not null }) break;
        return sent;
    }

    static async Task<OpenIssueDto> OnServersAsync(Phone phone) =>
        (await phone.Api.GetFromJsonAsync<List<OpenIssueDto>>("OpenIssue/orgId/101/assetId/1001")).SingleOrDefault(o => o.OpenIssueId == 8001);

    [Fact]
    public async Task DriverDeclinesARepairWithTheCommentDecliningNeedsAndTheServersOpenTheIssueAgain()
    {
        await using var phone = await OnRepairAsync();

        // The organisation's comment rule (OnFail): a decline without a comment is refused.
        await phone.TapAsync("[Decline]");
        await phone.TapAsync("[Close]", s => s.Page is ConfirmPopup && Phone.Number(s, "Comment required") > 0);
        await phone.TypeAsync("[Comment: *", "Still worn on the inner edge");
        await phone.TapAsync("[Decline]", s => s.Page is ReviewAssetRepairPage);

        await phone.SettleAsync(s => s.Page is AssetRepairPage && Phone.Number(s, "- Tyres | Still worn on the inner edge*") > 0);
        Assert.True((await SentAsync(phone)).Synced);
        var issue = await OnServersAsync(phone);
        Assert.Equal(OpenIssueStatus.Open, issue.Status);
        Assert.Contains(issue.CommentResults, c => c.CommentText == "Still worn on the inner edge");
    }

    [Fact]
    public async Task AnApprovalTheServersRefuseStaysQueuedAsFailedAndTheNextSyncSendsIt()
    {
        await using var phone = await OnRepairAsync();
        (await phone.Api.PutAsync("stand-in/refuse-decisions/true", null)).EnsureSuccessStatusCode();

        await phone.TapAsync("[Approve]");
        await phone.SettleAsync(s => s.Page is AssetRepairPage);

        var sent = await SentAsync(phone);
        Assert.False(sent.Synced);
        Assert.Contains("409", sent.LastStatus);
        Assert.Equal(OpenIssueStatus.ApprovalRequired, (await OnServersAsync(phone)).Status);

        // The servers take decisions again: the next sync run sends the approval, and the issue is resolved (no longer listed).
        (await phone.Api.PutAsync("stand-in/refuse-decisions/false", null)).EnsureSuccessStatusCode();
        phone.Host.Services.GetRequiredService<ISyncHelper>().TriggerSync();
        var queue = phone.Host.Services.GetRequiredService<ISyncStore<SyncCache>>();
        for (var end = DateTime.UtcNow.AddSeconds(15); !(await queue.SelectByRecordIdAsync("OpenIssueData", 8001)).Synced && DateTime.UtcNow < end;) await Task.Delay(100);
        Assert.Null(await OnServersAsync(phone));
    }
}

using System.Net.Http.Json;
using Tests.Start;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Mobile.Pages;
using ValroLio.VehicleInspection.Mobile.Pages.Assets;
using ValroLio.VehicleInspection.Mobile.Pages.Inspection;
using ValroLio.VehicleInspection.Mobile.Pages.Step;
using Xunit;

namespace Tests.History;

/// <summary>J13: the history tab lists the selected vehicle's inspections; one opens as its record, a step of it in detail.</summary>
[Collection("Start")]
public sealed class InspectionHistoryTests
{
    [Fact]
    public async Task HistoryTabListsTheVehiclesInspectionAndOpensItsRecordAndAStep()
    {
        await using var phone = await Phone.OnDashboardAsync();
        // The seed's inspection (May 2024) lies outside the organisation's weekly history: the servers get it again as
        // done two hours ago.
        var inspection = await phone.Api.GetFromJsonAsync<InspectionResultDto>("inspection/orgId/101/inspectionId/60001");
        (inspection.InspectionId, inspection.DateTimeCreated, inspection.DateTimeCompleted) = (0, DateTime.UtcNow.AddHours(-2), DateTime.UtcNow.AddHours(-2).AddMinutes(7));
        (await phone.Api.PostAsJsonAsync("inspection/postinspection", inspection)).EnsureSuccessStatusCode();

        await phone.TapAsync("[+]");
        await phone.TapAsync("- Volvo FH 460*", s => s.Page is AssetSelectPage);
        await phone.TapAsync("[History]", s => s.Page is DashboardPage);
        await phone.TapAsync("Volvo FH 460 HH-101-AA - HH-101-AA | F01");
        var shown = await phone.SettleAsync(s => s.Items.Any(i => i.Text.EndsWith(" | Synced | FailCritical")));
        Assert.Null(await phone.Host.RunAsync($"tap {shown.Items.ToList().FindIndex(i => i.Text.EndsWith(" | Synced | FailCritical")) + 1}"));

        var record = await phone.SettleAsync(s => s.Page is InspectionRecordPage && Phone.Number(s, "Tyres*") > 0);
        Assert.True(Phone.Number(record, "Pre-trip inspection") > 0 && Phone.Number(record, "7m") > 0, record.Text);
        await phone.TapAsync("Tyres*");
        await phone.SettleAsync(s => s.Page is StepRecordDetailsPage && Phone.Number(s, "Tread below limit on nearside front.") > 0);
    }
}

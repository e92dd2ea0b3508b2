using System.Net.Http.Json;
using Tests.Start;
using ValroLio.VehicleInspection.Api.Shared.Dto;
using ValroLio.VehicleInspection.Api.Shared.Enums;
using ValroLio.VehicleInspection.Mobile.Pages;
using ValroLio.VehicleInspection.Mobile.Pages.Assets;
using ValroLio.VehicleInspection.Mobile.Pages.Inspection;
using ValroLio.VehicleInspection.Mobile.Pages.Signature;
using Xunit;

namespace Tests.Inspect;

/// <summary>A driver runs the daily check of a vehicle from the dashboard to the record the servers receive.</summary>
[Collection("Start")]
public sealed class InspectionRunTests
{
    // A 1×1 PNG: the photo the phone's camera hands back.
    static readonly byte[] Photo = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC");

    [Fact]
    public async Task DriverRunsTheChecklistSignsRecordsReadingsAndTheRecordAndPhotoReachTheServer()
    {
        var camera = Path.Combine(Directory.CreateTempSubdirectory("camera-").FullName, "tyre.png");
        File.WriteAllBytes(camera, Photo);
        await using var phone = await Phone.OnDashboardAsync(camera);

        await phone.TapAsync("[+]", s => s.Page is DashboardPage);
        await phone.TapAsync("- Volvo FH 460*", s => s.Page is AssetSelectPage);
        await phone.TapAsync("[Vehicle check]", s => s.Page is DashboardPage);
        await phone.TapAsync("- Tyres*", s => s.Page is AssetRepairPage);
        await phone.TapAsync("[Approve]", s => s.Page is ReviewAssetRepairPage);
        await phone.TapAsync("[Proceed]", s => s.Page is AssetRepairPage);
        await phone.TapAsync("- Daily vehicle check*", s => s.Page is InspectionTypePage);

        // J7, first tab: numeric, free text and phone answers, each typed in the step editor.
        await Answer(phone, "Fuel level*", "75");
        await Answer(phone, "Defect notes*", "Small chip in windscreen");
        await Answer(phone, "Depot phone*", "+44 7700 900123");
        await phone.TapAsync("[Next]");
        // Outside: lights and mirrors pass on their rows; failed tyres open the editor for the comment and photo they need.
        await Mark(phone, "Lights*", "[✓]");
        await Mark(phone, "Mirrors*", "[✓]");
        await Mark(phone, "Tyres*", "[✕]");
        await phone.TypeAsync("[Comment: ]", "Nearside rear tyre worn");
        await phone.TapAsync("[Add photo]", s => s.Page is InspectionStepSelectPage);
        await phone.SettleAsync(s => s.Items.Any(i => i.Text == "(tap)")); // the photo's thumbnail
        await phone.TapAsync("[Done]");
        await phone.TapAsync("[Next]", s => s.Page is InspectionPage && Phone.Number(s, "Tyres*") > 0);
        await Mark(phone, "Fluids*", "[✓]");
        await phone.TapAsync("[Next]");
        // Inside: brakes always need a comment, so completing without one is refused.
        await Mark(phone, "Brakes*", "[✓]");
        await Mark(phone, "Cab tidy*", "[✓]");
        await phone.TapAsync("[Complete]");
        await phone.SettleAsync(s => s.Page is InspectionPage && s.Items.Any(i => i.Text.StartsWith("Brakes") && i.Text.Contains("Comment required")));
        await phone.TapAsync("Brakes*");
        await phone.TypeAsync("[Comment: ]", "Checked on the yard");
        await phone.TapAsync("[Done]");

        // J10: Harbour Haulage asks for the driver's signature before the readings.
        await phone.TapAsync("[Complete]", s => s.Page is InspectionPage);
        await phone.SettleAsync(s => s.Page is SignaturePage && Phone.Number(s, "[Submit] (disabled)") > 0);
        await phone.TypeAsync("[drawing: 0 lines]", "10,20 40,60");
        await phone.TapAsync("[Submit]");
        await phone.TapAsync("[Complete]", s => s.Page is InspectionPage);

        // J8: a reading that is not a number is refused.
        await phone.TypeAsync("[0: ]", "abc");
        await phone.SettleAsync(s => Phone.Number(s, "This field must be between 0 and 100 000 000") > 0 && Phone.Number(s, "[Complete check] (disabled)") > 0);
        await phone.TypeAsync("[0: abc]", "182400");
        await phone.TypeAsync("[0: ]", "1250");
        await phone.TypeAsync("[0: ]", "5400");
        await phone.TapAsync("[Complete check]");

        // J11: the failed critical step makes the outcome a critical fail.
        var summary = await phone.TapAsync("[Submit record]", s => s.Page is SummaryInspectionPage);
        Assert.Contains("FailCritical", summary.Text);
        Assert.Contains("Unsafe to operate, contact your manager immediately", summary.Text);
        await phone.SettleAsync(s => s.Page is DashboardPage);

        // J12: the record, then the photo the sync uploads, on the servers.
        InspectionResultDto sent = null;
        for (var end = DateTime.UtcNow.AddSeconds(20); sent?.TemplateId != 11 && DateTime.UtcNow < end; await Task.Delay(200))
            sent = await phone.Api.GetFromJsonAsync<InspectionResultDto>("inspection/latest/orgId/101/assetId/1001");
        Assert.Equal((11L, InspectionStatus.FailCritical, 182400d, 1250d, 5400d), (sent.TemplateId, sent.InspectionStatus, sent.OdoReadingKm, sent.EngineHoursReading, sent.HuboReadingKm));
        var steps = sent.Steps.ToDictionary(x => x.Name);
        Assert.Equal((StepResultType.Answer, "75"), (steps["Fuel level"].ResultType, steps["Fuel level"].ResultText));
        Assert.Equal((StepResultType.Answer, "Small chip in windscreen"), (steps["Defect notes"].ResultType, steps["Defect notes"].ResultText));
        Assert.Equal((StepResultType.MobileNumber, "+44 7700 900123"), (steps["Depot phone"].ResultType, steps["Depot phone"].ResultText));
        Assert.Equal((StepResultType.Pass, "Checked on the yard"), (steps["Brakes"].ResultType, steps["Brakes"].CommentResults.Single().CommentText));
        var tyres = steps["Tyres"];
        Assert.Equal((StepResultType.Fail, "Nearside rear tyre worn"), (tyres.ResultType, tyres.CommentResults.Single().CommentText));
        Assert.Contains("<polyline points=\"10,20 40,60\"/>", File.ReadAllText(sent.SignaturePath));
        var saved = File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(sent.SignaturePath), tyres.ImageFilenames.Single()));
        byte[] uploaded = [];
        for (var end = DateTime.UtcNow.AddSeconds(20); !uploaded.SequenceEqual(saved) && DateTime.UtcNow < end; await Task.Delay(200))
        {
            using var media = await phone.Api.GetAsync($"inspection-media/101/StepRecord/{tyres.StepRecordId}/{tyres.ImageFilenames.Single()}");
            if (media.IsSuccessStatusCode) uploaded = await media.Content.ReadAsByteArrayAsync();
        }
        Assert.NotEmpty(saved);
        Assert.Equal(saved, uploaded);
    }

    // Opens a text step in the editor, types the answer and closes it.
    static async Task Answer(Phone phone, string step, string answer)
    {
        await phone.TapAsync(step, s => s.Page is InspectionPage);
        await phone.TypeAsync("[Answer: ]", answer);
        await phone.TapAsync("[Done]");
    }

    // Taps the pass or fail button of a checklist row (the buttons follow the row).
    static async Task Mark(Phone phone, string step, string button)
    {
        var shown = await phone.SettleAsync(s => s.Page is InspectionPage && Phone.Number(s, step) > 0);
        var row = Phone.Number(shown, step);
        Assert.Equal(button, shown.Items[row + (button == "[✓]" ? 0 : 1)].Text);
        Assert.Null(await phone.Host.RunAsync($"tap {row + (button == "[✓]" ? 1 : 2)}"));
    }
}

using AndroidHost;
using Tests.Start;
using ValroLio.Mobile.Controls;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.VehicleInspection.Mobile.Pages;
using ValroLio.VehicleInspection.Mobile.Pages.Assets;
using ValroLio.VehicleInspection.Mobile.Pages.Inspection;
using Xunit;

namespace Tests.Pick;

/// <summary>Picking what to inspect: the vehicle, the trailers, then the inspection type.</summary>
[Collection("Start")]
public sealed class PickTests
{
    // The list rows' first texts (an asset's or template's title).
    static string[] Titles(Host.Snapshot shown) =>
        shown.Items.Where(i => i.Text.StartsWith("- ")).Select(i => i.Text[2..].Split(" | ")[0]).ToArray();

    [Fact]
    public async Task DriverSortsFiltersScansAndAddsAVehicle()
    {
        await using var phone = await Phone.OnDashboardAsync();
        await phone.TapAsync("[+]");
        await phone.SettleAsync(s => s.Page is AssetSelectPage && Titles(s).Length == 3);
        await phone.TypeAsync("[▾ *", "Fleet number");
        await phone.SettleAsync(s => Titles(s).SequenceEqual(["Volvo FH 460 HH-101-AA - HH-101-AA", "Scania R 450 HH-102-AB - HH-102-AB", "Ford Transit HH-103-AC - HH-103-AC"]));

        await phone.TapAsync("[⌕]");
        await phone.TypeAsync("[Filter: *", "scania");
        await phone.SettleAsync(s => Titles(s).SequenceEqual(["Scania R 450 HH-102-AB - HH-102-AB"]));
        // Clearing the filter is harmless: every vehicle shows again.
        await phone.TypeAsync("[Filter: *", "");
        await phone.SettleAsync(s => Titles(s).Length == 3);

        // The QR code on the Ford reads its registration number: the Ford is selected and the list closes.
        var code = Path.Combine(phone.Folder, "qr.txt");
        await File.WriteAllTextAsync(code, "HH-103-AC");
        phone.Host.ScanFile = code;
        await phone.TapAsync("[▦]");
        await phone.SettleAsync(s => s.Page is DashboardPage && Phone.Number(s, "Ford Transit HH-103-AC - HH-103-AC") > 0);

        // A vehicle not in the list is added by its description and selected.
        await phone.TapAsync("✕");
        await phone.TapAsync("[+]");
        await phone.TapAsync("[⊕]", s => s.Page is AssetSelectPage);
        await phone.TypeAsync("[Type here...: *", "Hired van");
        await phone.TapAsync("[Save]", s => s.Page is PromptPopup);
        await phone.SettleAsync(s => s.Page is DashboardPage && Phone.Number(s, "Hired van") > 0);
    }

    [Fact]
    public async Task DriverPicksAtMostTwelveTrailersAndTheyShowOnTheDashboard()
    {
        await using var phone = await Phone.OnDashboardAsync();
        var shown = await phone.SettleAsync(s => s.Items.Count(i => i.Text == "[+]") == 2);
        Assert.Null(await phone.Host.RunAsync($"tap {shown.Items.ToList().FindLastIndex(i => i.Text == "[+]") + 1}"));
        await phone.TapAsync("- Curtainsider*", s => s.Page is TrailerSelectPage);
        // Eleven trailers not in the list are added (each one ticked); each step waits for its item, not for a quiet page.
        async Task Step(Func<Host.Snapshot, bool> page, string text, string typed = null)
        {
            var on = await phone.Host.SettleAsync(s => page(s) && Phone.Number(s, text) > 0, quietMs: 100);
            Assert.Null(await phone.Host.RunAsync($"{(typed is null ? "tap" : "type")} {Phone.Number(on, text)} {typed}"));
        }
        for (var i = 1; i <= 11; i++)
        {
            await Step(s => s.Page is TrailerSelectPage && Phone.Number(s, $"Select trailer(s) - {i}/12") > 0, "[⊕]");
            await Step(s => s.Page is PromptPopup, "[Type here...: ]", $"Hire {i}");
            await Step(s => s.Page is PromptPopup, "[Save]");
        }
        await phone.SettleAsync(s => s.Page is TrailerSelectPage && Phone.Number(s, "Select trailer(s) - 12/12") > 0);

        // At twelve no trailer can be added and a thirteenth stays unticked.
        shown = await phone.TapAsync("- Refrigerated box*");
        Assert.Equal(0, Phone.Number(shown, "[⊕]"));
        shown = await phone.SettleAsync(s => Phone.Number(s, "- Refrigerated box 13.6 m - HH-T-502 | T02 | ☐") > 0);
        Assert.True(Phone.Number(shown, "Select trailer(s) - 12/12") > 0);

        await phone.TapAsync("[Save]");
        shown = await phone.SettleAsync(s => s.Page is DashboardPage && s.Items.Count(i => i.Text == "[Trailer check]") == 12);
        Assert.True(Phone.Number(shown, "Curtainsider 13.6 m - HH-T-501") > 0 && Phone.Number(shown, "Hire 11") > 0);
        Assert.Equal(0, Phone.Number(shown, "Refrigerated box 13.6 m - HH-T-502") + Phone.Number(shown, "Add trailer*"));
    }

    [Fact]
    public async Task DashboardShowsTheSelectedVehicleOnceTheOrganisationsDownloadsArrive()
    {
        await using var phone = await Phone.OnDashboardAsync();
        await phone.TapAsync("[+]");
        await phone.TapAsync("- Scania R 450*", s => s.Page is AssetSelectPage);

        // A switch of organisation empties the store; the selection stays and shows once the vehicles are downloaded again.
        async Task SwitchTo(string from, string to)
        {
            await phone.TapAsync("[☰]", s => s.Page is DashboardPage);
            await phone.TapAsync("[⚙]", s => s.Page is MenuPage);
            await phone.TapAsync($"Organisation | {from} | ›", s => s.Page is DefaultSettingsPage);
            await phone.TapAsync($"- {to}", s => s.Page is SingleSelectPopup);
            await phone.TapAsync("[Close]");
            await phone.SettleAsync(s => s.Page is DefaultSettingsPage && Phone.Number(s, $"Organisation | {to} | ›") > 0);
            Assert.Null(await phone.Host.RunAsync("back"));
            Assert.Null(await phone.Host.RunAsync("back"));
        }
        await SwitchTo("Harbour Haulage", "Ridgeway Freight");
        await phone.SettleAsync(s => s.Page is DashboardPage && Phone.Number(s, "Select a vehicle to start a check.") > 0);
        await SwitchTo("Ridgeway Freight", "Harbour Haulage");
        await phone.SettleAsync(s => s.Page is DashboardPage && Phone.Number(s, "Scania R 450 HH-102-AB - HH-102-AB") > 0);
    }

    [Fact]
    public async Task DriverChoosesAnInspectionTypeOfTheSelectedVehicleAndItsChecklistOpens()
    {
        await using var phone = await Phone.OnDashboardAsync();
        await phone.TapAsync("[+]");
        await phone.TapAsync("- Scania R 450*", s => s.Page is AssetSelectPage);
        await phone.TapAsync("[Vehicle check]", s => s.Page is DashboardPage);

        // The Scania is linked to the pre-trip template only (the organisation's default is the daily check).
        var shown = await phone.SettleAsync(s => s.Page is InspectionTypePage && Titles(s).Length > 0);
        Assert.Equal(["Pre-trip inspection"], Titles(shown));
        await phone.TapAsync("- Pre-trip inspection*");
        shown = await phone.SettleAsync(s => s.Page is InspectionPage && Phone.Number(s, "Pre-trip inspection") > 0);
        Assert.True(Phone.Number(shown, "Scania R 450 HH-102-AB - HH-102-AB") > 0);
    }
}

using System.Net.Http.Json;
using System.Text.Json;
using Tests.Start;
using ValroLio.Mobile.MainMenu.Pages;
using ValroLio.VehicleInspection.Mobile.Pages;
using Xunit;

namespace Tests.Eld;

/// <summary>The ELD app's deep link (J14) and the menu pages (J15, with back off the dashboard, J16), from the app's start.</summary>
[Collection("Start")]
public sealed class EldTests
{
    private const string Link = "open mixvehicleinspectionapp://EldDeepLinkPage?AssetId=1003&InspectionTypeParam=5"
        + "&TrailerDescriptions=Curtainsider%2013.6%20m%20|%20Box%20X9&AssetDescription=Ford%20Transit%20HH-103-AC";

    [Fact]
    public async Task EldLinkSelectsItsVehicleAndTrailersAndOffersOnlyTheRequestedCheck()
    {
        await using var phone = await Phone.OnDashboardAsync();

        Assert.Null(await phone.Host.RunAsync(Link));

        // The known vehicle and trailer are selected as stored; the trailer the servers do not know is created.
        var dashboard = await phone.SettleAsync(s => s.Page is DashboardPage && Phone.Number(s, "Box X9") > 0);
        Assert.True(Phone.Number(dashboard, "Ford Transit HH-103-AC - HH-103-AC") > 0, dashboard.Text);
        Assert.True(Phone.Number(dashboard, "Curtainsider 13.6 m - HH-T-501") > 0, dashboard.Text);

        // The link's inspection type (5, daily) is the only check offered for the vehicle.
        await phone.TapAsync("[Vehicle check]");
        var types = await phone.SettleAsync(s => s.Page is InspectionTypePage && s.Items.Any(i => i.Text.StartsWith("- ")));
        Assert.Equal(["- Daily vehicle check | Daily inspection | ›"], types.Items.Select(i => i.Text).Where(t => t.StartsWith("- ")));
    }

    [Fact]
    public async Task MenuOpensAboutSupportWithATicketAndSettingsAndBackReturnsToTheDashboard()
    {
        await using var phone = await Phone.OnDashboardAsync();

        await phone.TapAsync("[☰]");
        await phone.TapAsync("[ⓘ]", s => s.Page is MenuPage);
        await phone.SettleAsync(s => s.Page is DefaultAboutPage && Phone.Number(s, "Version") > 0);

        // J16: back off any page but the dashboard goes back.
        Assert.Null(await phone.Host.RunAsync("back"));
        await phone.SettleAsync(s => s.Page is DashboardPage);
        Assert.False(phone.Host.Finished);

        await phone.TapAsync("[☰]");
        await phone.TapAsync("[?]", s => s.Page is MenuPage);
        await phone.TapAsync("? | Log a support ticket | ›", s => s.Page is DefaultSupportPage);
        await phone.TypeAsync("[: ]", "The cab heater does not work");
        await phone.TapAsync("[Send]");
        await phone.TapAsync("[Confirm]");
        await phone.TapAsync("[Close]");
        await phone.SettleAsync(s => s.Page is DefaultSupportPage);

        var cases = await phone.Api.GetFromJsonAsync<JsonElement>("salesforce/case");
        var ticket = Assert.Single(cases.EnumerateArray()).GetProperty("Case");
        Assert.StartsWith("The cab heater does not work", ticket.GetProperty("Description").GetString());
        Assert.Equal("Alex Sample", ticket.GetProperty("SuppliedName").GetString());

        Assert.Null(await phone.Host.RunAsync("back"));
        await phone.TapAsync("[☰]", s => s.Page is DashboardPage);
        await phone.TapAsync("[⚙]", s => s.Page is MenuPage);
        await phone.SettleAsync(s => s.Page is DefaultSettingsPage && Phone.Number(s, "Organisation | Harbour Haulage | ›") > 0);
    }
}

using Microsoft.Extensions.DependencyInjection;
using ValroLio.VehicleInspection.Mobile.Data.Storage.Interfaces;
using ValroLio.VehicleInspection.Mobile.Pages;
using Xunit;

namespace Tests.Start;

/// <summary>The app started on the Android host against the servers stand-in.</summary>
[Collection("Start")]
public sealed class StartTests
{
    [Fact]
    public async Task DriverSignsInChoosesOrganisationLandsOnDashboardWithItsDataAndBackQuits()
    {
        await using var phone = await Phone.OnDashboardAsync();
        Assert.IsType<DashboardPage>(phone.Host.Shown.Page);

        // J2: the organisation's vehicles and trailers were downloaded into the app's store.
        var store = phone.Host.Services.GetRequiredService<IApplicationStore>();
        for (var end = DateTime.UtcNow.AddSeconds(15); (await store.Vehicles.SelectByOrganisationAsync(101)).Count < 3 && DateTime.UtcNow < end;) await Task.Delay(100);
        Assert.Equal(["HH-101-AA", "HH-102-AB", "HH-103-AC"], (await store.Vehicles.SelectByOrganisationAsync(101)).Select(v => v.RegistrationNumber).Order());
        Assert.Equal(2, (await store.Trailers.SelectByOrganisationAsync(101)).Count);

        // Back on the dashboard (MainActivity's own callback) quits the app.
        Assert.Null(await phone.Host.RunAsync("back"));
        Assert.True(phone.Host.Finished);
    }
}

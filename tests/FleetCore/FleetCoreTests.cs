/*
 * Checks that ITripManager.FetchTripsForAsset merges one asset's trips, cost entries and fuel
 * purchases into a single list ordered newest first. FleetDataHost's server answers named calls
 * with canned JSON, each collection holding one entry at a different time. Platform services this
 * path takes but does not call are filled by a DispatchProxy that returns defaults.
 */
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using MvvmCross;
using MvvmCross.Logging;
using TalsaTix.Fleet.Core;
using TalsaTix.Fleet.Core.Managers;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;
using TalsaTix.Fleet.Utilities;
using TalsaTix.Fleet.Utilities.Platform.Application;
using TalsaTix.Fleet.Utilities.Platform.UserInteraction;
using Tests.FleetData;
using Xunit;

namespace Tests.FleetCore;

[Collection("FleetData")]
public class TripManagerTests
{
    /// <summary>Plays the platform services a view model takes but this job never calls.</summary>
    public class Unused : DispatchProxy
    {
        /// <summary>
        /// Task methods get a completed task and value types other than void get their default;
        /// every other return type, including Task&lt;T&gt;, gets null.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
            => method.ReturnType == typeof(Task) ? Task.CompletedTask : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    /// <summary>
    /// The first 19 characters hold date and time without the trailing Z, so DateTime and
    /// DateTimeUtc get the same parsed value while both string fields keep the full text.
    /// </summary>
    private static object At(string iso) => new { DateTime = DateTime.Parse(iso[..19]), DateTimeUtc = DateTime.Parse(iso[..19]), IsoDateTimeString = iso, UtcIsoDateTimeString = iso, TimeZoneShortCode = "UTC" };

    [Fact]
    public async Task AssetTimelineJoinsTripsCostsAndFuelNewestFirst()
    {
        new TalsaTix.Fleet.Core.App().Initialize(new MvxLogProvider(NullLoggerFactory.Instance));
        using var host = new FleetDataHost();
        Mvx.RegisterSingleton(DispatchProxy.Create<IApplicationConfiguration, Unused>());
        Mvx.RegisterSingleton(DispatchProxy.Create<IUserInteraction, Unused>());
        Mvx.RegisterSingleton(DispatchProxy.Create<ITimeFormatUtil, Unused>());
        // Fuel is the newest entry, the trip next and the cost oldest, so newest first gives fuel,
        // trip, cost.
        host.Server.On("get-asset-collection-by-orgid-async", new[] { new { Id = 11, OrgId = 42, SiteId = 1, Name = "Van 1" } })
            .On("get-driver-collection-by-orgid-async", Array.Empty<object>())
            .On("get-combined-trip-information-collection-by-assetid-async", new
            {
                TripCollection = new[] { new { TripId = "501", AssetId = "11", DriverId = "-1", StartTime = At("2024-05-01T08:00:00Z") } },
                CostEntryCollection = new[] { new { Id = 601, AssetId = 11, Amount = 12.5m, Date = At("2024-04-30T10:00:00Z") } },
                FuelPurchaseEntryCollection = new[] { new { Id = 701, AssetId = 11, Amount = 40m, Date = At("2024-05-02T07:00:00Z") } }
            });
        await host.SignInAsync();

        var rows = await Mvx.Resolve<ITripManager>().FetchTripsForAsset(11);

        Assert.Equal(new[] { typeof(FuelPurchaseItemViewModel), typeof(TripViewModel), typeof(CostViewModel) }, rows.Select(r => r.GetType()));
        // Entry ids come through unchanged, the trip's string id becoming a number.
        Assert.Equal((701L, 501L, 601L), (((FuelPurchaseItemViewModel)rows[0]).Id, rows[1].TripId, ((CostViewModel)rows[2]).Id));
    }
}

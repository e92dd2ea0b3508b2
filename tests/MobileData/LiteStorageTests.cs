using Microsoft.Extensions.Options;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Data.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Client;
using Xunit;

namespace Tests.MobileData;

public class Vehicle
{
    public long Id { get; set; }
    public string Registration { get; set; }
    public int Odometer { get; set; }
}

[Collection("MobileData")]
public class LiteStorageTests
{
    [Fact]
    public async Task StoreInsertsQueriesUpdatesAndDeletesInTheDatabaseFile()
    {
        // A unique name keeps the file check below from passing on a database left in the shared
        // temp folder by another test.
        var name = $"fleet-{Guid.NewGuid():N}";
        using var host = new MobileDataHost(name + ".litedb");
        await host.App.ConfigureDatabase().AddTable<Vehicle>().Build();
        var store = host.Get<IDataStore>();

        var id = await store.InsertSingleAsync(new Vehicle { Registration = "AB12", Odometer = 10 });
        // The list overload returns how many records were written: two new vehicles here.
        Assert.Equal(2, await store.InsertOrReplaceAsync(new List<Vehicle> { new() { Registration = "CD34", Odometer = 20 }, new() { Registration = "EF56", Odometer = 30 } }));
        Assert.True(File.Exists(Path.Combine(FileSystem.AppDataDirectory, name + ".litedb")));

        var first = await store.SelectSingleAsync<Vehicle>(v => v.Id == id);
        Assert.Equal("AB12", first.Registration);
        Assert.Equal(["CD34", "EF56"], (await store.SelectAsync<Vehicle>(v => v.Odometer > 10)).Select(v => v.Registration));
        Assert.Null(await store.SelectSingleAsync<Vehicle>(v => v.Registration == "none"));

        first.Odometer = 15;
        Assert.True(await store.UpdateAsync(first));
        // Passing a record that is already stored returns 0, so this count reflects new rows only.
        Assert.Equal(0, await store.InsertOrReplaceAsync(first));
        Assert.False(await store.UpdateAsync(new Vehicle { Id = 999 }));
        // The projection must carry Id and Registration across; only Odometer changes, and only
        // for the two rows at 20 and 30.
        Assert.Equal(2, await store.UpdateManyAsync<Vehicle>(v => new Vehicle { Id = v.Id, Registration = v.Registration, Odometer = 0 }, v => v.Odometer >= 20));
        // 15 comes from the single update and the two zeros from UpdateManyAsync, in insert order.
        Assert.Equal([15, 0, 0], (await store.SelectAsync<Vehicle>()).Select(v => v.Odometer));

        Assert.True(await store.DeleteSingleAsync<Vehicle, long>(id));
        // Deleting an id that is already gone returns false rather than throwing.
        Assert.False(await store.DeleteSingleAsync<Vehicle, long>(id));
        Assert.Equal(1, await store.DeleteAsync<Vehicle>(v => v.Registration == "CD34"));
        // Only EF56 is left after the two deletes above, so DeleteAllAsync reports 1.
        Assert.Equal(1, await store.DeleteAllAsync<Vehicle>());
        Assert.Empty(await store.SelectAsync<Vehicle>());
    }

    [Fact]
    public async Task ClearDatabaseAndClearDataEmptyTheStore()
    {
        using var host = new MobileDataHost();
        var store = host.Get<IDataStore>();
        await store.InsertSingleAsync(new Vehicle { Registration = "AB12" });

        await host.App.ConfigureDatabase().ClearDatabase();
        Assert.Empty(await store.SelectAsync<Vehicle>());

        await store.InsertSingleAsync(new Vehicle { Registration = "CD34" });
        Assert.True(await store.ClearDataAsync<Vehicle>());
        Assert.Empty(await store.SelectAsync<Vehicle>());
    }

    [Fact]
    public void StoreNeedsADatabaseName()
    {
        // The empty name gets past the host's null check and fails options validation when the
        // store is first resolved.
        using var host = new MobileDataHost("");
        var error = Assert.Throws<OptionsValidationException>(() => host.Get<IDataStore>());
        Assert.Contains("DatabaseName option not set", error.Message);
    }
}

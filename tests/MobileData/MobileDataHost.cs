using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Storage;
using ValroLio.Mobile.Core.Services;
using ValroLio.Mobile.Data.Extensions;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Client;
using ValroLio.Mobile.Data.LiteDB.Extensions;
using ValroLio.Reactive.Extensions;
using Xunit;

namespace Tests.MobileData;

/// <summary>
/// These tests share the static FileSystem, the temp folder, ServiceLocator and the default
/// messenger, so they must run one at a time.
/// </summary>
[CollectionDefinition("MobileData", DisableParallelization = true)]
public class MobileDataCollection { }

/// <summary>Joins 022/023 on a MauiApp as the app's RegisterDatabase and Start do; the database lives in a temp folder.</summary>
public sealed class MobileDataHost : IDisposable
{
    private sealed class TempFileSystem : IFileSystem
    {
        /// <summary>
        /// One folder serves the whole process, and files are told apart only by name, so every
        /// test needs a unique database name.
        /// </summary>
        public static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mdata-tests")).FullName;
        public string CacheDirectory => Root;
        public string AppDataDirectory => Root;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new NotSupportedException();
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    public MauiApp App { get; }

    public MobileDataHost(string databaseName = null)
    {
        // SetCurrent is non-public, so reflection is used to install it. It must run before the
        // builder, so AppDataDirectory already points at the temp folder.
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, [new TempFileSystem()]);
        var builder = MauiApp.CreateBuilder();
        builder.Services.RegisterReactive()
            .AddOptions()
            .ConfigureOptions<LiteDataOptions>()
            .Configure<LiteDataOptions>(o => o.DatabaseName = databaseName ?? $"test-{Guid.NewGuid():N}.litedb");
        builder.Services.ConfigureData().UseLiteDB();
        App = builder.Build();
        // ServiceLocator is static, so the host built last owns it.
        ServiceLocator.Initialize(App.Services);
    }

    public T Get<T>() where T : notnull => App.Services.GetRequiredService<T>();

    public static async Task WaitUntil(Func<Task<bool>> condition)
    {
        var end = DateTime.UtcNow.AddSeconds(10);
        while (!await condition())
        {
            Assert.True(DateTime.UtcNow < end, "condition not reached in 10 s");
            await Task.Delay(20);
        }
    }

    public void Dispose()
    {
        try
        {
            // The default messenger is static. Without this, the service would stay registered
            // after the host is gone. Any failure here is swallowed so App.Dispose still runs.
            WeakReferenceMessenger.Default.UnregisterAll(Get<ISyncDataService>());
            File.Delete(Get<LiteDataOptions>().DatabasePath);
        }
        catch (Exception) { }
        App.Dispose();
    }
}

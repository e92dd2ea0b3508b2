/*
 * Registers the LiteDB data store, its builder and options, and the sync cache, store, helper and
 * data services in one call, together with the resume-sync subscription.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using ValroLio.Mobile.Data;
using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.LiteDB.Client;
using ValroLio.Mobile.Data.LiteDB.Synchronization;
using ValroLio.Mobile.Data.LiteDB.Subscriptions;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Data.LiteDB.Extensions;

public static class BuilderExtensions
{
    public static IServiceCollection UseLiteDB(this IServiceCollection services)
    {
        // Registered as a validator so that the options factory runs Validate when
        // IOptions<LiteDataOptions>.Value is first built. Validate fills in the path and
        // connection string.
        services.AddTransient<IValidateOptions<LiteDataOptions>, LiteDataOptions>();
        // This registration and the DatabaseOptions one below hand out the same IOptions value.
        // The path and connection string set during validation are therefore seen through either
        // type.
        services.AddSingleton(provider => provider.GetRequiredService<Microsoft.Extensions.Options.IOptions<LiteDataOptions>>().Value);
        services.AddSingleton<DatabaseOptions>(provider => provider.GetRequiredService<Microsoft.Extensions.Options.IOptions<LiteDataOptions>>().Value);
        services.AddSingleton<IDataStoreBuilder, LiteDataBuilder>();
        services.AddSingleton<IDataStore, LiteDataStore>();

        services.AddSingleton<ISyncCache, SyncCache>();
        services.AddSingleton<ISyncStore<SyncCache>, LiteSyncStore>();
        services.AddSingleton<ISyncHelper, LiteSyncHelper>();
        services.AddSingleton<ISyncDataService, LiteSyncDataService>();
        
        services.RegisterSubscriptions();

        return services;
    }

    private static IServiceCollection RegisterSubscriptions(this IServiceCollection services)
    {
        // TryAddEnumerable skips adding the same implementation twice if UseLiteDB runs more than
        // once.
        services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, ResumeSyncServiceSubscription>());
        
        return services;
    }
}

/*
 * Registers the sync mapper and the map builder as singletons, so the builder and any ISyncMapper
 * consumer share one SyncMapper instance.
 */
using Microsoft.Extensions.DependencyInjection;

using ValroLio.Mobile.Data.Interfaces;
using ValroLio.Mobile.Data.Synchronization;

namespace ValroLio.Mobile.Data.Extensions;

public static class BuilderExtensions
{
    public static IServiceCollection ConfigureData(this IServiceCollection services)
    {
        services.AddSingleton<ISyncMapper, SyncMapper>();
        services.AddSingleton<ISyncMapBuilder, SyncMapBuilder>();

        return services;
    }
}

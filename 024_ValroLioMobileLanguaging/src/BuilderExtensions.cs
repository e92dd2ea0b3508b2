/*
 * Registers the language feature in the MAUI service container: the service, settings, client,
 * device connectivity and both value converters as singletons, two ISubscription implementations,
 * and the module name in LanguageServiceOptions, which LanguageService reads when it initialises.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using ValroLio.Mobile.Languaging.Client;
using ValroLio.Mobile.Languaging.Options;
using ValroLio.Mobile.Languaging.Persistence;
using ValroLio.Mobile.Languaging.Services;
using ValroLio.Mobile.Languaging.Subscriptions;
using ValroLio.Mobile.Languaging.ValueConverters;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Mobile.Languaging;

/// <summary>
/// Extensions methods to initialize LanguageService
/// </summary>
public static class BuilderExtensions
{
    /// <summary>
    /// Registers LanguageService
    /// </summary>
    /// <param name="builder">mauibuilder instance</param>
    /// <param name="moduleName">Module name identifier for web requests</param>
    /// <returns>A MauiAppBuilder instance</returns>
    public static MauiAppBuilder UseLanguageService(
        this MauiAppBuilder builder, string moduleName)
    {
        // Singletons mean both converters share the one LanguageService instance and its loaded
        // dictionary; Connectivity.Current is registered as IConnectivity, the type
        // LanguageService asks for.
        builder.Services.AddSingleton<ILanguageService, LanguageService>()
            .AddSingleton<ILanguageSettings, LanguageSettings>()
            .AddSingleton<ILanguageClient, LanguageClient>()
            .AddSingleton(Connectivity.Current)
            .AddSingleton<LanguageConverter>()
            .AddSingleton<LanguageTokenConverter>()
            .RegisterSubscriptions()
            .Configure<LanguageServiceOptions>(options =>
            {
                // If moduleName is null or empty, LanguageService.Initialise returns early and no
                // dictionary is loaded.
                options.ModuleName = moduleName;
            });

        return builder;
    }

    private static IServiceCollection RegisterSubscriptions(this IServiceCollection services)
    {
       // TryAddEnumerable skips a pair already registered, so repeated calls add no duplicate
       // subscriptions.
       services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, LanguageClientConfigSubscription>());
       services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, LanguageServiceConfigSubscription>());

        return services;
    }
}

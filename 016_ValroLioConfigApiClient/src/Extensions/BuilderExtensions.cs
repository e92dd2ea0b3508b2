/*
 * Registers the config API client in a DI container and exposes settings fetched through it as
 * IOptions singletons. The options factories resolve IConfigApiClient, so a client registration
 * must be present, and they block on an HTTP call the first time their options are resolved.
 */
using ValroLio.Config.Api.Client.Interfaces;
using ValroLio.Config.Api.Shared.Dto;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace ValroLio.Config.Api.Client.Extensions
{
    public static class BuilderExtensions
    {
        public static IServiceCollection RegisterSollazoLayerServicesOptions(this IServiceCollection services)
        {
            return services.AddSingleton(serviceProvider =>
            {
                var configClient = serviceProvider.GetRequiredService<IConfigApiClient>();
                // Runs once, on first resolution of IOptions<SollazoServicesCollection>; .Result
                // blocks that thread and surfaces a failure as AggregateException.
                var sollazoSettings = configClient.ConfigSettings.GetSollazoServicesAsync().Result;
                return Options.Create(sollazoSettings);
            });
        }

        public static IServiceCollection RegisterConfigApiClient(this IServiceCollection services, string configUrl, string applicationName)
        {
            // The client is built here at registration time, so an empty URL or name throws
            // immediately.
            services.AddSingleton<IConfigApiClient>(new ConfigApiClient(configUrl, applicationName));
            return services;
        }

        public static IServiceCollection RegisterConfigApiClient(this IServiceCollection services)
        {
            // Transient, so each resolution builds a new client and repository, though the options
            // singletons resolve it only once.
            services.AddTransient<IConfigApiClient, ConfigApiClient>();
            return services;
        }

        /// <summary>
        /// Same blocking singleton pattern as the Sollazo options, filled from the internal-services
        /// list.
        /// </summary>
        public static IServiceCollection RegisterDataCentreLayerServiceOptions(this IServiceCollection services)
        {
            return services.AddSingleton(serviceProvider =>
            {
                var configClient = serviceProvider.GetRequiredService<IConfigApiClient>();
                var internalSettings = configClient.ConfigSettings.GetInternalServicesAsync().Result;
                return Options.Create(internalSettings);
            });
        }
    }
}

/*
 * Registers the logging API client with a dependency-injection container: one shared
 * ILoggingMobileClient plus a transient ISubscription for its configuration.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using ValroLio.Logging.Api.Client.Subscriptions;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Logging.Api.Client.Extensions
{
    public static class BuilderExtensions
    {
        public static IServiceCollection ConfigureLoggingApiClient(this IServiceCollection services)
        {
            // TryAddSingleton leaves any existing ILoggingMobileClient registration untouched, so
            // a caller can register its own first.
            services.TryAddSingleton<ILoggingMobileClient, LoggingMobileClient>();

            services.RegisterSubscriptions();

            return services;
        }

        private static IServiceCollection RegisterSubscriptions(this IServiceCollection services)
        {
            services.TryAddEnumerable(
                ServiceDescriptor.Transient<ISubscription, LoggingMobileClientConfigSubscriptions>());

            return services;
        }
    }
}

/*
 * Adds the authentication client and its configuration subscription to a dependency injection
 * container, returning the same collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using ValroLio.Authentication.Api.Client.Subscription;
using ValroLio.Reactive.Interfaces;

namespace ValroLio.Authentication.Api.Client.Extensions
{
    public static class BuilderExtensions
    {
        public static IServiceCollection ConfigureAuthenticationClient(this IServiceCollection services)
        {
            // TryAddSingleton leaves any earlier registration of the interface in place, so
            // calling this twice creates no duplicate.
            services.TryAddSingleton<IAuthenticationApiClient, AuthenticationApiClient>();
            RegisterSubscriptions(services);
            return services;
        }

        private static IServiceCollection RegisterSubscriptions(this IServiceCollection services)
        {
            // TryAddEnumerable skips only an identical implementation, so other ISubscription
            // registrations still coexist.
            services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, AuthenticationClientConfigSubscription>());
            return services;
        }
    }
}

/*
 * Registers the vehicle inspection client in a dependency injection container:
 * ConfigureVehicleInspectionApiClient adds the mobile client as a singleton, then
 * RegisterSubscriptions adds the config subscription, and the same collection is returned for
 * chaining.
 */
using ValroLio.Reactive.Interfaces;
using ValroLio.VehicleInspection.Api.Client.Subscriptions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace ValroLio.VehicleInspection.Api.Client.Extensions
{
    public static class BuilderExtensions
    {
        public static IServiceCollection ConfigureVehicleInspectionApiClient(this IServiceCollection services)
        {
            // TryAddSingleton keeps any IVehicleInspectionMobileClient registration that was added
            // earlier.
            services.TryAddSingleton<IVehicleInspectionMobileClient, VehicleInspectionMobileClient>();

            services.RegisterSubscriptions();

            return services;
        }

        private static IServiceCollection RegisterSubscriptions(this IServiceCollection services)
        {
            services.TryAddEnumerable(ServiceDescriptor.Transient<ISubscription, VehicleInspectionMobileClientConfigSubscriptions>());

            return services;
        }
    }
}

using ValroLio.Core.Interfaces;

namespace ValroLio.Core.Extensions;

public static class ModuleMarkerExtensions
{
    /// <summary>
    /// Checks whether a module has been registered by checking if the module marker has been registered
    /// </summary>
    public static bool IsModuleRegistered<TModule>(this IServiceCollection services) where TModule : IModuleMarker
    {
        // Matches only registrations of IModuleMarker whose implementation type is TModule itself;
        // factory or instance registrations leave ImplementationType null and are not found.
        return services.Any(x => x.ServiceType == typeof(IModuleMarker) &&
                                 x.ImplementationType == typeof(TModule));
    }
}

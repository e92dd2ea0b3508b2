using Microsoft.Extensions.DependencyInjection;

namespace ValroLio.Mobile.Core.Helpers
{
    /// <summary>
    /// Helpers class to get one of the registered service that need the max performance
    /// Since Reflection is slow, better to get it from a class we can easily access
    /// </summary>
    [Obsolete("Use ServiceLocator instead. To be removed in 2025.8")]
    public static class ServiceHelper
    {
        /// <summary>
        /// Stays null until Initialize is called.
        /// </summary>
        public static IServiceProvider? Services { get; private set; }

        /// <summary>
        /// Provides helper to get services
        /// </summary>
        [Obsolete("Use ServiceLocator.Initialize instead. To be removed in 2025.8")]
        public static void Initialize(IServiceProvider serviceProvider) => Services = serviceProvider;

        /// <summary>
        /// Used for services registered BEFORE Initialize called
        /// </summary>
        [Obsolete("Use ServiceLocator.Get instead. To be removed in 2025.8")]
        public static T? GetService<T>() => Services!.GetService<T>();
    }
}

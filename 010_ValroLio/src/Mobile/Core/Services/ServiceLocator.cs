/*
 * Gives static access to one service provider. Initialize must run before Get, and Get throws when
 * the service is not registered.
 */
namespace ValroLio.Mobile.Core.Services;

public static class ServiceLocator
{
    private static IServiceProvider Services { get; set; }

    public static void Initialize(IServiceProvider serviceProvider)
    {
        Services = serviceProvider;
    }

    public static T Get<T>()
    {
        return Services.GetRequiredService<T>();
    }
}

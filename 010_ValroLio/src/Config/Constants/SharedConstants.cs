/*
 * Declares the header names for shared requests and the events that signal changes to
 * configuration, environment, services, data centre or user token.
 */
namespace ValroLio.Config.Constants;

public static class SharedHeaders
{
    public const string Authorization = "Authorization";

    public const string TargetDataCentre = "TargetDataCentre";
}


public enum ConfigChangedEvent
{
    ConfigAdded,

    ConfigChanged,

    ConfigUpdated,

    EnvironmentChanged,

    NotReady,

    ServicesUpdated,

    StoreLoaded,

    TargetDataCentreReset,

    TargetDataCentreSet,

    UserTokenReset,

    UserTokenSet,

}

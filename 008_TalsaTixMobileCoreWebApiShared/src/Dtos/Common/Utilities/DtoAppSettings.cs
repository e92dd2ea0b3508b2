/*
 * Gathers application configuration into sections for app identity, logging, cache, external
 * services, identity server and notifications server. The constructor creates an instance of each
 * section, so code can set nested values such as Cache.ServerUrl straight away. The section
 * classes below are property bags with empty constructors, so their strings start null and their
 * numbers start at zero.
 */
using System;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Utilities
{
    [Serializable]
    public class DtoAppSettings : DtoBase
    {
        public DtoAppSettingsApp App { set; get; }
        public DtoAppSettingsLogging Logging { get; set; }
        public DtoAppSettingsCache Cache { set; get; }
        public DtoAppSettingsExternalService ExternalService { get; set; }
        public DtoAppSettingsIdentityServer IdentityServer { get; set; }
        public DtoNotificationsServer NotificationsServer { get; set; }

        public DtoAppSettings()
        {
            App = new DtoAppSettingsApp();
            Logging = new DtoAppSettingsLogging();
            Cache = new DtoAppSettingsCache();
            Logging = new DtoAppSettingsLogging();
            ExternalService = new DtoAppSettingsExternalService();
            IdentityServer = new DtoAppSettingsIdentityServer();
            NotificationsServer = new DtoNotificationsServer();
        }
    }

    public class DtoAppSettingsApp : DtoBase
    {
        public string BaseUri { get; set; }
        public string WebAppUrl { get; set; }
        public string AppName { get; set; }
        public string WebApiName { get; set; }
        public string EnvName { get; set; }
        public string MachineEnvName { get; set; }
        /// <summary>
        /// The three environment flags are independent bools; nothing here keeps exactly one of
        /// them true, so all three may be false.
        /// </summary>
        public bool IsDevEnv { get; set; }
        public bool IsStagingEnv { get; set; }
        public bool IsProductionEnv { get; set; }

        public DtoAppSettingsApp()
        {
        }
    }

    public class DtoAppSettingsLogging : DtoBase
    {
        /// <summary>
        /// LoggingLevels is an array that stays null until it is assigned.
        /// </summary>
        public string[] LoggingLevels { get; set; }
        public string FilePath { get; set; }
        public string LogstashUrl { get; set; }
        public string LogzioToken { get; set; }
        public string LogzioUrl { get; set; }

        public DtoAppSettingsLogging()
        {
        }
    }

    /// <summary>
    /// Plain host and port pair; unlike the other classes here, it does not derive from DtoBase.
    /// </summary>
    public class KafkaServerAddressesForLogs
    {
        public int Port { get; set; }
        public string Host { get; set; }
    }

    public class DtoAppSettingsCache : DtoBase
    {
        public string RedisPrefixName { get; set; }
        public string ServerUrl { get; set; }
        /// <summary>
        /// DatabaseIndex is a short, so it cannot hold values above 32767.
        /// </summary>
        public short DatabaseIndex { get; set; }

        public DtoAppSettingsCache()
        {
        }
    }

    /// <summary>
    /// DtoAppSettings has no property of this type, so its constructor does not create one.
    /// </summary>
    public class DtoAppSettingsFleetService : DtoBase
    {
        public string Name { get; set; }
        public string EnvironmentName { get; set; }
        public string LightFleetServicesUrl { get; set; }
        public string PremiumFleetDynaTalsaTixUrl { get; set; }
        public string PremiumFleetServicesUrl { get; set; }

        public DtoAppSettingsFleetService()
        {
        }
    }

    public class DtoAppSettingsExternalService : DtoBase
    {
        /// <summary>
        /// ServerList is a single string; this class defines no format for it and does not split
        /// it.
        /// </summary>
        public string ServerList { get; set; }

        public DtoAppSettingsExternalService()
        {
        }
    }

    public class DtoAppSettingsIdentityServer : DtoBase
    {
        public string IdentityServerUrl { get; set; }
        public string IdentityClientId { get; set; }
        public string IdentityClientSecret { get; set; }

        public DtoAppSettingsIdentityServer()
        {
        }
    }

    public class DtoNotificationsServer : DtoBase
    {
        public string NotificationStoreServerUrl { get; set; }
        public string RoutePrefix { get; set; }
        /// <summary>
        /// TimeoutInSecs is a byte, so the longest timeout it can express is 255 seconds.
        /// </summary>
        public byte TimeoutInSecs { set; get; }

        public DtoNotificationsServer()
        {
        }
    }
}

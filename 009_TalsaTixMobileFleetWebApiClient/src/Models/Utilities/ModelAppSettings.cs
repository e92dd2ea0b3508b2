/*
 * Groups application settings into sections for app identity and environment flags, the cache
 * server, logging targets and external services. The root constructor creates each section, so
 * nested settings can be read or bound without null checks at the section level.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Models;

namespace TalsaTix.Mobile.Fleet.WebApi.Client.Models.Utilities
{
    public class ModelAppSettings : ModelBase
    {
        public ModelAppSettings()
        {
            App = new ModelAppSettingsApp();
            Logging = new ModelAppSettingsLogging();
            Cache = new ModelAppSettingsCache();
            Logging = new ModelAppSettingsLogging();
            ExternalService = new ModelAppSettingsExternalService();
        }

        public ModelAppSettingsApp App { get; set; }

        public ModelAppSettingsCache Cache { get; set; }

        public ModelAppSettingsLogging Logging { get; set; }

        public ModelAppSettingsExternalService ExternalService { get; set; }
    }

    public class ModelAppSettingsApp : ModelBase
    {
        public string BaseUri { get; set; }

        public string AppName { get; set; }

        public string WebApiName { get; set; }

        public string EnvName { get; set; }

        public string MachineEnvName { get; set; }

        /// <summary>
        /// The three environment flags are independent booleans, and nothing here keeps exactly one
        /// of them true.
        /// </summary>
        public bool IsDevEnv { get; set; }

        public bool IsStagingEnv { get; set; }

        public bool IsProductionEnv { get; set; }
    }

    public class ModelAppSettingsLogging : ModelBase
    {
        /// <summary>
        /// LoggingLevels is a string array with no default, so it is null unless it is set.
        /// </summary>
        public string[] LoggingLevels { get; set; }

        public string FilePath { get; set; }

        public string LogstashUrl { get; set; }

        public string LogzioToken { get; set; }

        public string LogzioUrl { get; set; }
    }

    public class ModelAppSettingsCache : ModelBase
    {
        public string RedisPrefixName { get; set; }

        public string ServerUrl { get; set; }

        /// <summary>
        /// DatabaseIndex is a short and is 0 when it is not set.
        /// </summary>
        public short DatabaseIndex { get; set; }
    }

    public class ModelAppSettingsExternalService : ModelBase
    {
        public string TalsaTixIdentity { get; set; }

        public string ServerList { get; set; }
    }
}

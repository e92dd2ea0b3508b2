/*
 * Holds the settings of one server environment: its names, service URLs, default flag, platform
 * type and metadata.
 */
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models
{
    public class ModelServerEnvironment : ModelBase
    {
        public ModelServerEnvironment()
        {
            Initialise();
        }

        /// <summary>
        /// Resets only Name, FriendlyName, IsDefault and PeregrineUrl; the other properties keep
        /// their type defaults, so the string URLs start as null.
        /// </summary>
        private void Initialise()
        {
            Name = null;
            FriendlyName = null;
            IsDefault = false;
            PeregrineUrl = null;
        }

        public string Name { get; set; }

        public string FriendlyName { get; set; }

        public string PeregrineUrl { get; set; }

        public string SyncServiceUrl { get; set; }

        public string SettingsServiceUrl { get; set; }

        public bool IsDefault { get; set; }

        public string EnvironmentName { get; set; }

        public TalsaTixPlatformType PlatformType { get; set; }

        public string MetaData { get; set; }
    }
}

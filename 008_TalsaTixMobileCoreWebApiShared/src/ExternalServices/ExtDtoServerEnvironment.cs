/*
 * Data shapes for one server environment: a name, a display name, meta text and a set of base
 * addresses for individual services. A flag marks the environment named global as the default.
 */
namespace TalsaTix.Mobile.Core.WebApi.Shared.ExternalServices
{
    public class ExtDtoServerEnvironment
    {
        public string Name { get; set; }
        public string FriendlyName { get; set; }
        public string Meta { get; set; }
        public EnvironmentUri Uri { get; set; }

        /// <summary>
        /// True only when Name equals "global" in any letter case. Spaces are not trimmed, and a
        /// null or blank Name gives false.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Name) && Name.ToLowerInvariant().Equals("global");
            }
        }
    }

    public class EnvironmentUri
    {
        public EnvironmentUri()
        {
            Initialise();
        }

        private void Initialise()
        {
            FleetMobileApi = null;
            PremiumFleetMobileApi = null;
        }

        public string PremiumFleetMobileApi { get; set; }
        public string CyroNex { get; set; }
        public string FleetMobileApi { get; set; }
        public string CyroNexMobileApi { get; set; }
        public string SyncService { get; set; }
        public string SettingsService { get; set; }
    }
}

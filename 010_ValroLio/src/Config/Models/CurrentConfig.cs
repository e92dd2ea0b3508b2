/*
 * Holds the current settings, Azure config, service list and environment. Settings starts with the
 * environment key set to the default environment, and that entry is lost if the dictionary is
 * replaced.
 */
using System.Collections.Generic;

namespace ValroLio.Config.Models
{
    public class CurrentConfig
    {
        public IDictionary<string, string> Settings { get; set; } = new Dictionary<string, string>
        {
            { Constants.ConfigConstants.EnvironmentKey, Constants.ConfigConstants.DefaultEnvironment },
        };
        public AzureConfig AzureConfig { get; set; }
        public List<ServiceDefinitions> Services { get; set; }
        public string Environment { get; set; }
    }
}

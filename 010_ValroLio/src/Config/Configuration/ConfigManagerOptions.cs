/*
 * Sets and checks the configuration service URL for the options system. Configure always
 * overwrites ServiceUrl with ConfigConstants.ConfigApiUrl, even if a value was bound earlier, and
 * Validate rejects a null or empty URL.
 */
using Microsoft.Extensions.Options;
using ValroLio.Config.Constants;

namespace ValroLio.Config.Configuration;

public class ConfigManagerOptions : IConfigureOptions<ConfigManagerOptions>, IValidateOptions<ConfigManagerOptions>
{
    public string ServiceUrl { get; set; }

    public void Configure(ConfigManagerOptions options)
    {
        options.ServiceUrl = ConfigConstants.ConfigApiUrl;
    }

    public ValidateOptionsResult Validate(string name, ConfigManagerOptions options)
    {
        if (string.IsNullOrEmpty(options.ServiceUrl))
            return ValidateOptionsResult.Fail("ServiceUrl option not set");

        return ValidateOptionsResult.Success;
    }
}

/*
 * Database settings that also validate themselves. Validate checks the options instance it is
 * given, not this one, and fails only when DatabaseName is null or empty.
 */
using Microsoft.Extensions.Options;

namespace ValroLio.Mobile.Data;

public class DatabaseOptions : IValidateOptions<DatabaseOptions>
{

    public string DatabaseName { get; set; }

    public string DatabasePath { get; set; }

    public string ConnectionString { get; set; }
    public ValidateOptionsResult Validate(string name, DatabaseOptions options)
    {
        if (string.IsNullOrEmpty(options.DatabaseName))
        {
            return ValidateOptionsResult.Fail("DatabaseName option not set");
        }
        return ValidateOptionsResult.Success;
    }
}

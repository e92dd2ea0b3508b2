/*
 * Carries the LiteDB mapper. During options validation, after the base checks pass, it derives the
 * database file path and connection string from DatabaseName.
 */
using LiteDB;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Storage;

namespace ValroLio.Mobile.Data.LiteDB.Client;

/// <inheritdoc />
public class LiteDataOptions : DatabaseOptions, IConfigureOptions<LiteDataOptions>, IValidateOptions<LiteDataOptions>
{
    /// <inheritdoc />
    public BsonMapper Mapper { get; set; }

    /// <inheritdoc />
    public void Configure(LiteDataOptions options)
    {
        options.Mapper = BsonMapper.Global;
    }
    
    /// <inheritdoc />
    public new ValidateOptionsResult Validate(string name, LiteDataOptions options)
    {
        var opts = base.Validate(name, options);
        if (!opts.Succeeded)
        {
            return opts;
        }

        // Stripping and then re-adding the extension keeps it single: "orders.litedb" and "orders"
        // both give AppDataDirectory/orders.litedb.
        options.DatabaseName = options.DatabaseName.Replace(".litedb", string.Empty);
        options.DatabasePath = Path.Combine(FileSystem.AppDataDirectory, $"{options.DatabaseName}.litedb");
        // Shared mode lets several LiteDatabase instances open the same file, and Upgrade converts
        // an older data file format when it is opened.
        options.ConnectionString = $"FileName={options.DatabasePath};Connection=Shared;Upgrade=True";
        
        return opts;
    }
}

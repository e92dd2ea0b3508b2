/*
 * Holds shared names, keys, URLs and defaults for the configuration library.
 */
using TalsaTix.Core.Retries;

namespace ValroLio.Config.Constants;

public static class ConfigConstants
{
    public const string ApiIdentifier = "Sollazo.Config.Library";
    public const string ConfigApiUrl = "https://config-api.example/";
    public const string ConfigAppName = "Sollazo Config Library";
    public const string DefaultEnvironment = "PROD";
    public const string EnvironmentKey = "ConfigEnvironment";
    public const string HttpClientName = "SollazoClient";
    public const string KeyAzureConfig = "AzureConfig";
    public const string KeyDataCentre = "ConfigDataCentre";
    public const string KeyLastRefreshed = "LastRefresh";
    public const string KeyServers = "ConfigServers";
    public const string KeyUserToken = "UserToken";
    public const string TermsAndConditionsKey = "TermsAndConditions";
    public const string TermsAndConditionsUrl = "https://compliance.example/products/mobile-application-end-user-license-agreement";

    /// <summary>
    /// Built by appending heartbeat to ConfigApiUrl, so it relies on that URL ending in a slash.
    /// </summary>
    public static string[] ValidationUrls = [$"{ConfigApiUrl}heartbeat"];

    /// <summary>
    /// This is a factory, so each call returns a new NoRetryStrategy with logging on, and
    /// ApiSharedOptions.Configure uses it when no strategy is set.
    /// </summary>
    public static Func<RetryStrategy> DefaultRetryStrategy = () => new NoRetryStrategy(loggingEnabled: true);
}

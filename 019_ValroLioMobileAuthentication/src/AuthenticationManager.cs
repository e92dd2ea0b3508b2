/*
 * Persists the global signed-in flag and the intent dictionary through the phone account manager's
 * key-value settings, and reacts to connectivity changes. When a connectivity message reports an
 * active connection and the user is signed in, it checks the configuration and reloads the current
 * environment. Only if both succeed does it force an auth-token refresh through the base class.
 */
using ValroLio.Config.Interfaces;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;
using ValroLio.Reactive.Interfaces;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace ValroLio.Mobile.Authentication;

public class AuthenticationManager : AuthenticationManagerBase, IAuthenticationConnectivity
{
    /// <summary>
    /// Backing store for the "GlobalSignedIn" and "GlobalIntent" settings that the base class reads
    /// and writes through the overrides below.
    /// </summary>
    private IPhoneAccountManager _phoneAccountManager;

    public AuthenticationManager(IPhoneAccountManager phoneAccountManager, IB2CAuthenticationService service,
        IUserAccountInfo accountInfo, IGlobalPreferences preferences, ICoreContext context,
        IConfigManager configManager, IMediator mediator, ILogger<AuthenticationManagerBase> logger)
        : base(logger, service, preferences, accountInfo, context, mediator, configManager)
    {
        _phoneAccountManager = phoneAccountManager;
    }

    /// <summary>
    /// Returns at once on a message without an active connection. The token given to Task.Run only
    /// governs whether the work starts, not the awaits inside it.
    /// </summary>
    public async Task ConnectionChangedAsync(ConnectivityStatusMessage e, CancellationToken cancellationToken)
    {
        if (!e.HasActiveConnection)
        {
            return;
        }

        await Task.Run(async () =>
        {
                if (IsSignedIn)
                {
                    var check = await CheckConfigAsync();
                    if (check)
                    {
                        var result = await _configManager.LoadCurrentEnvironmentAsync(e.HasActiveConnection);
                        if (result)
                        {
                            _logger.LogInformation("Working internet connection established and refreshing auth token");

                            await RefreshAuthToken(forceRefresh: true);
                        }
                    }
                }
        }, cancellationToken);
    }

    public override void SetGlobalSignedIn(bool value)
    {
        _phoneAccountManager.SetSetting("GlobalSignedIn", value.ToString());
    }

    public override bool GetGlobalSignedIn()
    {
        // A missing or unparseable setting leaves value false, so an absent flag reads as signed
        // out.
        _ = bool.TryParse(_phoneAccountManager.GetSetting("GlobalSignedIn"), out var value);
        return value;
    }

    public override void SetGlobalIntent(Dictionary<string, string> value)
    {
        // Stored as a JSON object string under "GlobalIntent", the same key GetGlobalIntent reads
        // back.
        var jsonString = JsonSerializer.Serialize(value);
        _phoneAccountManager.SetSetting("GlobalIntent", jsonString);
    }

    public override Dictionary<string, string> GetGlobalIntent()
    {
        var jsonData = _phoneAccountManager.GetSetting("GlobalIntent");
        // Returns null when nothing was ever stored; otherwise the stored JSON is deserialized
        // into a string dictionary.
        if (jsonData == null)
        {
            return null;
        }

        var value = JsonSerializer.Deserialize<Dictionary<string, string>>(jsonData);
        return value;
    }
}

/*
 * Base for startup services. It keeps the app options, core context and account source given to
 * its constructor. It passes them to subclasses through protected read-only properties, which read
 * the context and selected account at each access. Subclasses must implement account selection and
 * may override data clearing.
 */
using System.Threading.Tasks;
using ValroLio.Authentication.Api.Shared.Dto;
using ValroLio.Core.Configuration;
using ValroLio.Mobile.Authentication.Interfaces;
using ValroLio.Mobile.Core.Interfaces;

namespace ValroLio.Mobile.Authentication.Services;

/// <summary>
/// Carries a single message string.
/// </summary>
public class StartupMessageEventArgs
{
    public string Message { get; set; }
}

public abstract class StartupServiceBase : IStartupService
{
    private AppOptions _options;
    private  ICoreContext _context;
    private IUserAccountInfo _account;

    protected StartupServiceBase(AppOptions options, ICoreContext context, IUserAccountInfo account)
    {
        _options = options;
        _context = context;
        _account = account;
    }

    /// <summary>
    /// By default a failure signs the user out, going by the parameter name.
    /// </summary>
    public abstract Task<bool> OnAccountSelected(bool signOutOnFailure = true);

    protected AppOptions Options => _options;
    
    protected string Environment => _context.Environment;

    protected bool HasAuthenticated => _context.IsAuthenticated;

    protected bool HasWorkingConnection => _context.IsConnected;

    protected AccountDto? SelectedAccount => _account.SelectedAccount;
    
    protected string UserToken => string.Empty;

    /// <summary>
    /// Does nothing unless a subclass overrides it.
    /// </summary>
    public virtual Task ClearData()
    {
        return Task.CompletedTask;
    }
}

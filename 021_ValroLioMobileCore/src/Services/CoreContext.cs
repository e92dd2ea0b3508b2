/*
 * Holds shared session state: data centre, environment and user token are set directly by callers,
 * while the authentication and connection flags change only through UpdateCoreContext, which
 * copies them from an update message.
 */
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Messages;

namespace ValroLio.Mobile.Core.Services;

public class CoreContext : ICoreContext
{
    public string DataCentre { get; set; }

    public string Environment { get; set; }

    public bool IsAuthenticated { get; private set; }

    public bool IsConnected { get; private set; }

    public string UserToken { get; set; }


    public Task UpdateCoreContext(CoreContextUpdateMessage e, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        IsAuthenticated = e.IsAuthenticated;
        IsConnected = e.IsConnected;
        
        return Task.CompletedTask;
    }
}

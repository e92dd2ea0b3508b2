/*
 * Immutable message stating whether the user is authenticated and whether a connection is present.
 */
namespace ValroLio.Mobile.Core.Messages;

public class CoreContextUpdateMessage
{
    public CoreContextUpdateMessage(bool isAuthenticated, bool isConnected)
    {
        IsAuthenticated = isAuthenticated;
        IsConnected = isConnected;
    }

    public bool IsAuthenticated { get; }
    public bool IsConnected { get; }
}

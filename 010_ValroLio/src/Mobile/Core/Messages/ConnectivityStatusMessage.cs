/*
 * Reports connection state. Because internetConnected defaults to false, a one-argument message
 * never claims an active connection.
 */
namespace ValroLio.Mobile.Core.Messages;

public class ConnectivityStatusMessage
{
    public ConnectivityStatusMessage(bool hasConnected, bool internetConnected = false)
    {
        HasConnection = hasConnected;
        HasActiveConnection = internetConnected;
    }

    public bool HasActiveConnection { get; }
    public bool HasConnection { get; }
}

/*
 * Immutable message stating whether an internet connection is present.
 */
namespace ValroLio.Mobile.Core.Messages;

public class InternetConnectionStateMessage
{
    public InternetConnectionStateMessage(bool connected)
    {
        IsConnected = connected;
    }

    public bool IsConnected { get; }
}

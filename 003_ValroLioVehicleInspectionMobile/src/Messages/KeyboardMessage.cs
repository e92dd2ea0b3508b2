/*
 * Messenger message whose boolean Value is the showKeyboard argument given to its constructor.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class KeyboardMessage : ValueChangedMessage<bool>
    {
        public KeyboardMessage(bool showKeyboard) : base(showKeyboard)
        {
        }
    }
}

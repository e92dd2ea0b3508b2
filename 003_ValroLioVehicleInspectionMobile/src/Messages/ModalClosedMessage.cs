/*
 * Messenger message that wraps any object as its Value, set once at construction.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class ModalClosedMessage : ValueChangedMessage<object>
    {
        public ModalClosedMessage(object o) : base(o)
        {
        }
    }
}

/*
 * Messenger message with no payload; the Value it inherits is always null.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class SignatureUpdatedMessage : ValueChangedMessage<object>
    {
        public SignatureUpdatedMessage() : base(null)
        {
        }
    }
}

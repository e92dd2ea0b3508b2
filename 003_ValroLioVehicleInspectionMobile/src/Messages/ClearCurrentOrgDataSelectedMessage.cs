/*
 * Messenger message, built on the toolkit's ValueChangedMessage, whose Value is whatever object
 * the sender passes in.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class ClearCurrentOrgDataSelectedMessage : ValueChangedMessage<object>
    {
        public ClearCurrentOrgDataSelectedMessage(object o) : base(o)
        {
        }
    }
}

/*
 * Messenger message whose Value holds any object the sender supplies, fixed at construction.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class ResetCurrentInspectionMessage : ValueChangedMessage<object>
    {
        public ResetCurrentInspectionMessage(object o) : base(o)
        {
        }
    }
}

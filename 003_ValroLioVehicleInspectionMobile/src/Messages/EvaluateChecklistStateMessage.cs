/*
 * Messenger message whose Value is one boolean, fixed when the sender constructs it.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class EvaluateChecklistStateMessage : ValueChangedMessage<bool>
    {
        public EvaluateChecklistStateMessage(bool value) : base(value)
        {
        }
    }
}

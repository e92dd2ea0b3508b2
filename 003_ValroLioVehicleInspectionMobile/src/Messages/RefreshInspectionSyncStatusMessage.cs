/*
 * Messenger message that carries an untyped object Value, which the sender gives at construction.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class RefreshInspectionSyncStatusMessage : ValueChangedMessage<object>
    {
        public RefreshInspectionSyncStatusMessage(object o) : base(o)
        {
        }
    }
}

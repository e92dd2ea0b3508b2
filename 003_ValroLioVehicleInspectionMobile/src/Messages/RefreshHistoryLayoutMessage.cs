/*
 * Messenger message whose boolean Value is its refresh constructor argument, fixed at
 * construction.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class RefreshHistoryLayoutMessage : ValueChangedMessage<bool>
    {
        public RefreshHistoryLayoutMessage(bool refresh) : base(refresh)
        {
        }
    }
}

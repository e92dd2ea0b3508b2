/*
 * Messenger message carrying a SyncStatusSuccess, read through ValueChangedMessage's Value
 * property.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.Mobile.Data.Synchronization;

public class SyncStatusMessage : ValueChangedMessage<SyncStatusSuccess>
{
    public SyncStatusMessage(SyncStatusSuccess status) : base(status)
    {
    }
}

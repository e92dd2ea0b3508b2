/*
 * Messenger message whose Value is the start flag. RecordIds stays null unless ids are given, and
 * Retry defaults to false.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.Mobile.Data.Synchronization;

public class SyncTriggerMessage : ValueChangedMessage<bool>
{
    public SyncTriggerMessage(bool start, List<long> recordIds = null, bool retry = false) : base(start)
    {
        RecordIds = recordIds;
        Retry = retry;
    }

    public List<long> RecordIds { get; }

    public bool Retry { get; }
}

/*
 * Messenger signal that trips should be refreshed; the trip id travels as a public, writable
 * field.
 */
namespace TalsaTix.Fleet.Core.Messages
{
    using MvvmCross.Plugin.Messenger;

    public class TripsRefreshMessage : MvxMessage
    {
        public long TripId;

        public TripsRefreshMessage(object sender, long tripId) : base(sender)
        {
            this.TripId = tripId;
        }
    }
}

/*
 * Carries a chosen trip classification through the MvvmCross messenger; subscribers read the
 * entity from the settable property that the constructor fills.
 */
namespace TalsaTix.Fleet.Core.Messages
{
    using TalsaTix.Fleet.Common.Models;
    using MvvmCross.Plugin.Messenger;

    public class TripClassificationSelectedMessage : MvxMessage
    {
        public TripClassificationEntity TripClassification { get; set; }

        public TripClassificationSelectedMessage(object sender, TripClassificationEntity tripClassification) : base(sender)
        {
            this.TripClassification = tripClassification;
        }
    }
}

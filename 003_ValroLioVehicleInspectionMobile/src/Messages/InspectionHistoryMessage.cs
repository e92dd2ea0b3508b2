/*
 * Messenger message that carries two read-only flags; the Value it inherits is always null.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ValroLio.VehicleInspection.Mobile.Messages
{
    public class InspectionHistoryMessage : ValueChangedMessage<object>
    {
        public bool ForceReload { get; }
        public bool RefreshControls { get; }

        /// <summary>
        /// Leaving out forceReload sets it to false, so only RefreshControls is chosen by the
        /// caller.
        /// </summary>
        public InspectionHistoryMessage(bool refreshControls, bool forceReload = false) : base(null)
        {
            this.RefreshControls = refreshControls;
            this.ForceReload = forceReload;
        }
    }
}

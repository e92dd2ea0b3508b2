/*
 * Holds one occurrence of an event for an asset and driver: its times, positions, value with
 * display units, media ids and video links, plus movement-period fields. The constructor fills
 * every collection, so callers can add to ClipStatuses, TalsatixVisionLinks and MovementDays
 * without null checks; all other reference properties start null.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events
{
    [Serializable]
    public class DtoEventItem : DtoBase
    {
        public DtoEventItem()
        {
            Initialise();
        }

        /// <summary>
        /// Private and called only from the constructor. A derived type such as the notification
        /// event item still gets this setup, because the base constructor always completes before
        /// the derived constructor's body runs.
        /// </summary>
        private void Initialise()
        {
            HideEventValues = false;
            ClipStatuses = new List<Byte>();
            TalsatixVisionLinks = new List<DtoCathexisLink>();
            MovementDays = new List<Int32>();
        }

        #region Properties

        public String EventId { get; set; }
        public Int64 AssetId { get; set; }
        public Int64 DriverId { get; set; }
        public Int64 LocationId { get; set; }
        public String Description { get; set; }
        public String Duration { get; set; }
        public String ReturnedValue { get; set; }
        /// <summary>
        /// Nullable, so a missing reading stays distinct from zero. ReturnedValue and DisplayUnits
        /// carry text separately, and this class does not keep them in step with Value.
        /// </summary>
        public Double? Value { get; set; }
        public String DisplayUnits { get; set; }
        public DtoZonedDateTime StartTime { get; set; }
        public DtoZonedDateTime EndTime { get; set; }
        public DtoPosition Position { get; set; }
        public DtoPosition StartPosition { get; set; }
        public DtoPosition EndPosition { get; set; }
        public String VideoId { get; set; }
        public String PhotoId { get; set; }
        public IList<Byte> ClipStatuses { get; set; }
        public IList<DtoCathexisLink> TalsatixVisionLinks { get; set; }
        public CoreConstants.ProviderType ProviderType { get; set; }
        public Boolean IsServerSideEvent { get; set; }
        public Byte ServerSideEventType { get; set; }
        public byte LibraryEventType { get; set; }
        public Int64 PreviousPositionId { get; set; }
        public Int64 CurrentPositionId { get; set; }
        public String MovementPeriodStart { get; set; }
        public String MovementPeriodEnd { get; set; }
        public List<Int32> MovementDays { get; set; }
        public Boolean HideEventValues { get; set; }

        #endregion
    }
}

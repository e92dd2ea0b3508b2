/*
 * Data holder for one occurrence of an event: timing, position, video and photo ids, clip
 * statuses, vision links, provider, server-side or library classification, and movement period
 * settings. The constructor calls Initialise, so the three list properties are non-null on a new
 * instance, though their setters still accept null.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Constants;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Positions;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Events
{
    public class ModelEventItem : ModelBase
    {
        public ModelEventItem()
        {
            Initialise();
        }

        public string EventId { get; set; }

        public string Description { get; set; }

        public string Duration { get; set; }

        public string ReturnedValue { get; set; }

        public ModelZonedDateTime StartTime { get; set; }

        public ModelZonedDateTime EndTime { get; set; }

        public ModelPosition Position { get; set; }

        public string VideoId { get; set; }

        public string PhotoId { get; set; }

        public IList<ClipStatus> ClipStatuses { get; set; }

        public IList<ModelCathexisLink> TalsatixVisionLinks { get; set; }

        public CoreConstants.ProviderType ProviderType { get; set; }

        public bool IsServerSideEvent { get; set; }

        public ServerSideEventType ServerSideEventType { get; set; }

        public LibraryEventType LibraryEventType { get; set; }

        /// <summary>
        /// Both position ids are plain longs, so a new instance carries 0 for each until they are
        /// assigned.
        /// </summary>
        public long PreviousPositionId { get; set; }

        public long CurrentPositionId { get; set; }

        public string MovementPeriodStart { get; set; }

        public string MovementPeriodEnd { get; set; }

        public List<int> MovementDays { get; set; }

        public bool HideEventValues { get; set; }

        /// <summary>
        /// Gives MovementDays, ClipStatuses and TalsatixVisionLinks empty lists so callers can add
        /// to them at once. HideEventValues is set to false, which is already its default.
        /// </summary>
        private void Initialise()
        {
            HideEventValues = false;
            MovementDays = new List<int>();
            ClipStatuses = new List<ClipStatus>();
            TalsatixVisionLinks = new List<ModelCathexisLink>();
        }
    }
}

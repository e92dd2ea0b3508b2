/*
 * Groups an organisation's classification lists (location, trip, reminder and cost types) into one
 * payload. Every list is created empty in the constructor, so a client can iterate over any of
 * them without null checks.
 */
using System;
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Groups
{
    [Serializable]
    public class DtoOrgClassificationCollection
    {
        public DtoOrgClassificationCollection()
        {
            LocationTypeCollection = new List<DtoGenericItemWithStringId>();
            TripTypeCollection = new List<DtoTripClassificationType>();
            ReminderTypeCollection = new List<DtoReminderClassificationType>();
            CostTypeCollection = new List<DtoCostClassificationType>();
        }
        /// <summary>
        /// Location types use a string id, unlike the trip and reminder types, whose ids are Int64.
        /// </summary>
        public IList<DtoGenericItemWithStringId> LocationTypeCollection { get; set; }
        public IList<DtoTripClassificationType> TripTypeCollection { get; set; }
        public IList<DtoReminderClassificationType> ReminderTypeCollection { get; set; }
        public IList<DtoCostClassificationType> CostTypeCollection { get; set; }
    }
}

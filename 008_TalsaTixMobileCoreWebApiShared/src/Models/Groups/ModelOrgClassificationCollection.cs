/*
 * Holds four lists of classification types: location, trip, reminder and cost.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Helpers;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Groups
{
    public class ModelOrgClassificationCollection
    {
        public ModelOrgClassificationCollection()
        {
            LocationTypeCollection = new List<ModelGenericItemWithStringId>();
            TripTypeCollection = new List<ModelTripClassificationType>();
            ReminderTypeCollection = new List<ModelReminderClassificationType>();
        }

        public IList<ModelGenericItemWithStringId> LocationTypeCollection { get; set; }

        public IList<ModelTripClassificationType> TripTypeCollection { get; set; }

        public IList<ModelReminderClassificationType> ReminderTypeCollection { get; set; }

        /// <summary>
        /// The constructor does not create this list, unlike the other three, so it is null on a
        /// new instance until set. Check it before enumerating.
        /// </summary>
        public IList<ModelCostClassificationType> CostTypeCollection { get; set; }
    }
}

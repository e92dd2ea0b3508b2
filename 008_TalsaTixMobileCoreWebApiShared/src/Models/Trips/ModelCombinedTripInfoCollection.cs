/*
 * Gathers trips, event items, cost entries and fuel purchases in four lists. It has the same shape
 * as ModelTripAndEventItemCollection.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelCombinedTripInfoCollection : ModelBase
    {
        public ModelCombinedTripInfoCollection()
        {
            Initialise();
        }

        private void Initialise()
        {
            // All four lists start empty, so callers can add to or enumerate any of them without a
            // null check. If a list is later assigned null, that guarantee no longer holds.
            TripCollection = new List<ModelTrip>();
            EventItemCollection = new List<ModelEventItem>();
            CostEntryCollection = new List<ModelCostEntry>();
            FuelPurchaseEntryCollection = new List<ModelFuelPurchaseEntry>();
        }

        public IList<ModelTrip> TripCollection { get; set; }
        public IList<ModelEventItem> EventItemCollection { get; set; }
        public IList<ModelCostEntry> CostEntryCollection { get; set; }
        public IList<ModelFuelPurchaseEntry> FuelPurchaseEntryCollection { get; set; }
    }
}

/*
 * Holds trips, event items, cost entries and fuel purchases in four lists, matching
 * ModelCombinedTripInfoCollection member for member.
 */
using System.Collections.Generic;
using TalsaTix.Mobile.Core.WebApi.Shared.Models.Logbook;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Trips
{
    public class ModelTripAndEventItemCollection : ModelBase
    {
        public ModelTripAndEventItemCollection()
        {
            Initialise();
        }

        private void Initialise()
        {
            // Each list is created empty here, so a new instance enumerates as empty lists rather
            // than null.
            TripCollection = new List<ModelTrip>();
            EventItemCollection = new List<Events.ModelEventItem>();
            CostEntryCollection = new List<ModelCostEntry>();
            FuelPurchaseEntryCollection = new List<ModelFuelPurchaseEntry>();
        }

        public IList<ModelTrip> TripCollection { get; set; }
        public IList<Events.ModelEventItem> EventItemCollection { get; set; }
        public IList<ModelCostEntry> CostEntryCollection { get; set; }
        public IList<ModelFuelPurchaseEntry> FuelPurchaseEntryCollection { get; set; }
    }
}

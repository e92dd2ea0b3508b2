/*
 * Bundles the trips, event items, cost entries and fuel purchase entries for one response.
 * Initialise creates all four as empty lists, so a category with nothing in it arrives empty
 * rather than null unless a setter assigns null. It extends DtoTripAndEventItemCollection's two
 * lists with the two logbook lists.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events;
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Logbook;
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoCombinedTripInfoCollection : DtoBase
    {
        public DtoCombinedTripInfoCollection() => Initialise();

        void Initialise()
        {
            TripCollection = new List<DtoTrip>();
            EventItemCollection = new List<DtoEventItem>();
            CostEntryCollection = new List<DtoCostEntry>();
            FuelPurchaseEntryCollection = new List<DtoFuelPurchaseEntry>();
        }

        public IList<DtoTrip> TripCollection { get; set; }
        public IList<DtoEventItem> EventItemCollection { get; set; }
        public IList<DtoCostEntry> CostEntryCollection { get; set; }
        public IList<DtoFuelPurchaseEntry> FuelPurchaseEntryCollection { get; set; }
    }
}

/*
 * Pairs a list of trips with a list of event items. Initialise creates both as empty lists, so
 * receivers can iterate them without null checks unless a setter replaces them with null.
 */
using TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Events;
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Tracking
{
    [Serializable]
    public class DtoTripAndEventItemCollection : DtoBase
    {
        public DtoTripAndEventItemCollection() => Initialise();

        void Initialise()
        {
            TripCollection = new List<DtoTrip>();
            EventItemCollection = new List<DtoEventItem>();
        }

        public IList<DtoTrip> TripCollection { get; set; }
        public IList<DtoEventItem> EventItemCollection { get; set; }
    }
}

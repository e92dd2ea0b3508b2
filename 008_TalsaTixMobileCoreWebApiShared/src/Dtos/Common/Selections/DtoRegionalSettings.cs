/*
 * Bundles the lists a client needs for regional choices: time zones, measurement and consumption
 * units, countries, locales and languages. There is no constructor, so every list is null until
 * assigned.
 */
using System;
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Dtos.Common.Selections
{
    [Serializable]
    public class DtoRegionalSettings : DtoBase
    {
        public IList<DtoTimeZone> TimeZones { get; set; }
        public IList<DtoMeasurementUnitType> MeasurementTypes { get; set; }
        public IList<DtoConsumptionUnitType> ConsumptionTypes { get; set; }
        public IList<DtoCountry> Countries { get; set; }
        public IList<DtoLocaleEntry> Locales { get; set; }
        public IList<DtoCountryLanguage> Languages { get; set; }
    }
}

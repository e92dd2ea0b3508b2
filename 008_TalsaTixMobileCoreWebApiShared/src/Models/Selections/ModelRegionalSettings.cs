/*
 * Groups the lists of time zones, measurement and consumption unit types, countries, locales and
 * languages. The constructor creates none of them, so every list is null until it is assigned.
 */
using System.Collections.Generic;

namespace TalsaTix.Mobile.Core.WebApi.Shared.Models.Selections
{
    public class ModelRegionalSettings
    {
        public ModelRegionalSettings()
        {        
        }

        public IList<ModelTimeZone> TimeZones { get; set; }
        public IList<ModelMeasurementUnitType> MeasurementTypes { get; set; }
        public IList<ModelConsumptionUnitType> ConsumptionTypes { get; set; }
        public IList<ModelCountry> Countries { get; set; }
        public IList<ModelLocaleEntry> Locales { get; set; }
        public IList<ModelCountryLanguage> Languages { get; set; }
    }
}

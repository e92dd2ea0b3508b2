/*
 * Holds the user's unit-of-measure choice, kept in global preferences under "SelectedUoM" and
 * limited to three fixed names. Reads are cached and reloaded when the cache is empty or over five
 * minutes old, with Metric as the default. Save only accepts a name from the fixed list, then
 * writes it and updates the cache.
 */
using ValroLio.Mobile.Core.Interfaces;
using ValroLio.Mobile.Core.Services.Interfaces;

namespace ValroLio.Mobile.Core.Services
{
    public class UnitsOfMeasureService : IUnitsOfMeasureService
    {
        private IGlobalPreferences _preferences;
        public const string UnitMetric = "Metric";
        public const string UnitImperialUs = "Imperial (US)";
        public const string UnitImperialUk = "Imperial (UK)";
        
        public UnitsOfMeasureService(IGlobalPreferences settingsManager)
        {
            _preferences = settingsManager;
            // Backdated a year so the cache counts as stale from the start.
            _timeLastLoaded = DateTime.UtcNow.AddYears(-1);
        }

        DateTime _timeLastLoaded;
        string? _selectedUoM;
        public string? SelectedUoM
        {
            get
            {
                // Example: a value loaded at 10:00 is served until just after 10:05, and the next
                // read reloads it, picking up changes written elsewhere.
                if (string.IsNullOrWhiteSpace(_selectedUoM) || (DateTime.UtcNow - _timeLastLoaded).TotalMinutes > 5)
                {
#pragma warning disable CS0618
                    _selectedUoM = _preferences.Get<string>("SelectedUoM");
#pragma warning restore CS0618
                    _timeLastLoaded = DateTime.UtcNow;

                    if (string.IsNullOrWhiteSpace(_selectedUoM))
                    {
                        // The Metric default is returned but not written back to preferences.
                        _selectedUoM = UnitMetric;
                    }
                }

                return _selectedUoM;
            }
        }

        /// <summary>
        /// Builds a new list on every call, in the order Metric, Imperial (UK), Imperial (US).
        /// </summary>
        public static List<string> GetUnitsCollection()
        {
            List<string> listOfUnits = new List<string>();

            listOfUnits.Add(UnitMetric);
            listOfUnits.Add(UnitImperialUk);
            listOfUnits.Add(UnitImperialUs);

            return listOfUnits;
        }

        public void Save(string? selected)
        {
            if (string.IsNullOrWhiteSpace(selected))
            {
                return;
            }

            var uoms = GetUnitsCollection();
            // String comparison here is ordinal and case-sensitive, so "metric" is rejected.
            if (!uoms.Contains(selected))
            {
                return;
            }
#pragma warning disable CS0618
            _preferences.Set("SelectedUoM", selected);
#pragma warning restore CS0618
            _selectedUoM = selected;
        }

    }
}

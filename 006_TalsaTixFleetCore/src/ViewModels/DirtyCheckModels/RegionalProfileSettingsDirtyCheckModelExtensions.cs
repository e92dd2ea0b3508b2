/*
 * Captures the regional and profile settings selection as a flat, serializable model derived from
 * BaseDirtyCheckModel. It holds the names of the selected country, language, unit types and
 * display format, together with the map refresh rate and the time-zone flag.
 */
using TalsaTix.Fleet.Core.ViewModels.RegionalSettings;
using System;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public static class RegionalProfileSettingsDirtyCheckModelExtensions
    {
        /// <summary>
        /// Values are read once at call time, so later changes to the settings view model don't
        /// alter the returned model's string fields.
        /// </summary>
        public static RegionalProfileSettingsDirtyCheckModel CreateCheckModel(this RegionalAndProfileSettingsViewModel regionalAndProfileSettingsViewModel)
        {
            return new RegionalProfileSettingsDirtyCheckModel()
            {
                CountryName = regionalAndProfileSettingsViewModel.Country.Name,
                LanguageName = regionalAndProfileSettingsViewModel.Language.Name,
                MeasurementUnitTypeName = regionalAndProfileSettingsViewModel.MeasurementUnitType.Name,
                ConsumptionUnitTypeName = regionalAndProfileSettingsViewModel.ConsumptionUnitType.Name,
                MapRefreshRate = regionalAndProfileSettingsViewModel.MapRefreshRateObj,
                DisplayFormatName = regionalAndProfileSettingsViewModel.DisplayFormat.Name,
                DisplayTimeZone = regionalAndProfileSettingsViewModel.DisplayTimezone
            };




        }


        /// <summary>
        /// CreateCheckModel never fills ShortDatePattern, ShortTimePattern or
        /// PositiveNumberPattern, so they stay null unless set elsewhere.
        /// </summary>
        [Serializable]
        public class RegionalProfileSettingsDirtyCheckModel : BaseDirtyCheckModel
        {
            public string CountryName { get; set; }
            public string LanguageName { get; set; }
            public string MeasurementUnitTypeName { get; set; }
            public string ConsumptionUnitTypeName { get; set; }
            public Common.MapRefreshRate MapRefreshRate { get; set; }
            public string DisplayFormatName { get; set; }
            public string ShortDatePattern { get; set; }
            public string ShortTimePattern { get; set; }
            public string PositiveNumberPattern { get; set; }
            public bool DisplayTimeZone { get; set; }
        }
    }
}

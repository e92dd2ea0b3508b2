using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using TalsaTix.Fleet.Language;
using static TalsaTix.Mobile.Core.WebApi.Shared.Enums.CoreEnums;

namespace TalsaTix.Fleet.Core
{
    /// <summary>
    /// Texts that differ between the light product (vehicles, users) and the full one (assets, drivers), and small conversions.
    /// </summary>
    public static class Extensions
    {
        public static string ToTranslatedVehicleOrAssetText(this bool isLight) => isLight ? LanguageResolver.Vehicle : LanguageResolver.Asset;

        public static string ToTranslatedUserOrDriverText(this bool isLight) => isLight ? LanguageResolver.User : LanguageResolver.Driver;

        public static string ToTranslatedNoDefaultUserOrDriverText(this bool isLight) => isLight ? LanguageResolver.NoDefaultUser : LanguageResolver.NoDefaultDriver;

        public static string ToTranslatedNoAssociatedVehicleOrAssetText(this bool isLight) => isLight ? LanguageResolver.NoAssociatedVehicle : LanguageResolver.NoAssociatedAsset;

        /// <summary>
        /// A driver name as shown; no name reads as "no default user/driver".
        /// </summary>
        public static string ToCorrectDriverName(this bool isLight, string driverName)
            => string.IsNullOrWhiteSpace(driverName) ? isLight.ToTranslatedNoDefaultUserOrDriverText() : driverName;

        /// <summary>
        /// The label of a dashboard date range; ranges without a text of their own show their name.
        /// </summary>
        public static string ToStringFromSelectedDateType(this SelectedDateType dateType) => dateType switch
        {
            SelectedDateType.Today => LanguageResolver.Today,
            SelectedDateType.Yesterday => LanguageResolver.Yesterday,
            SelectedDateType.LastWeek => LanguageResolver.LastWeek,
            SelectedDateType.Last7Days => LanguageResolver.Last7Days,
            SelectedDateType.None => LanguageResolver.None,
            _ => dateType.ToString()
        };

        /// <summary>
        /// An image address with the session token (images are served to signed-in users only) and the cache-busting query.
        /// </summary>
        public static string ToImageUrlString(this string imageUrl, string authToken, string imageQueryString)
            => $"{imageUrl}{(imageUrl.Contains('?') ? "&" : "?")}token={Uri.EscapeDataString(authToken ?? string.Empty)}{imageQueryString}";

        /// <summary>
        /// The number in the text, or 0 when it is empty or not a whole number.
        /// </summary>
        public static int ConvertInt32OrZero(this string text) => int.TryParse(text, out var value) ? value : 0;

        /// <summary>
        /// The volume unit of a measurement system: "L" (litres) for the metric ones, "G" (gallons) for the imperial and semi-metric ones.
        /// </summary>
        public static string ToLitreOrGallonGenericSymbol(this MeasurementType measurementType)
            => measurementType is MeasurementType.Metric or MeasurementType.MetricHiRes ? "L" : "G";

        /// <summary>
        /// A round step (1, 2 or 5 times a power of ten) that splits 0..maxValue into at most five steps; 1 for no values.
        /// </summary>
        public static double ToMajorStepValue<T>(this List<T> values, double maxValue)
        {
            if (values == null || values.Count == 0 || maxValue <= 0)
                return 1;
            var magnitude = Math.Pow(10, Math.Floor(Math.Log10(maxValue / 5)));
            return new[] { 1d, 2d, 5d, 10d }.Select(x => x * magnitude).First(x => x * 5 >= maxValue);
        }

        /// <summary>
        /// Adds the items that are there; a missing list adds nothing.
        /// </summary>
        public static void TryAddRange<T>(this MvxObservableCollection<T> collection, IEnumerable<T> items)
        {
            if (items != null)
                collection.AddRange(items.Where(x => x != null));
        }
    }
}

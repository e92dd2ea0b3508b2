/*
 * Builds a FuelPurchaseDirtyCheckModel from the fuel purchase form. Hashing it through
 * BaseDirtyCheckModel gives a value that changes whenever any of these ten fields changes, so
 * snapshots taken at different times can be compared.
 */
using System;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Fuel;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public static class FuelPurchaseDirtyCheckModelExtensions
    {
        /// <summary>
        /// Snapshot of the fuel purchase form as the user fills it in.
        /// </summary>
        public static FuelPurchaseDirtyCheckModel CreateCheckModel(this FuelPurchaseViewModel fuelPurchaseViewModel)
        {
            // Volume, odometer and value are copied as the text typed, so reformatting a number
            // counts as a change. A null TransactionCurrency leaves the code null.
            return new FuelPurchaseDirtyCheckModel()
            {
                AssetName = fuelPurchaseViewModel.AssetName,
                PurchaseDate = fuelPurchaseViewModel.PurchaseDate,
                PurchaseTime = fuelPurchaseViewModel.PurchaseTime,
                TransactionCurrencyValue = fuelPurchaseViewModel.TransactionCurrencyValue,
                TransactionCurrencyCode = fuelPurchaseViewModel.TransactionCurrency?.CurrencyCode,
                VolumeString = fuelPurchaseViewModel.VolumeString,
                LitresSelected = fuelPurchaseViewModel.LitresSelected,
                Location = fuelPurchaseViewModel.Location,
                OdometerValue = fuelPurchaseViewModel.OdometerValue,
                FuelType = fuelPurchaseViewModel.FuelType
            };
        }

        [Serializable]
        public class FuelPurchaseDirtyCheckModel : BaseDirtyCheckModel
        {
            public string AssetName { get; set; }
            public DateTimeOffset PurchaseDate { get; set; }
            public DateTimeOffset PurchaseTime { get; set; }
            public string TransactionCurrencyValue { get; set; }
            public string TransactionCurrencyCode { get; set; }
            public string VolumeString { get; set; }
            /// <summary>
            /// Records the chosen volume unit, so switching the unit alone changes the hash even
            /// when VolumeString stays the same.
            /// </summary>
            public bool LitresSelected { get; set; }
            public string Location { get; set; }
            public string OdometerValue { get; set; }
            public string FuelType { get; set; }
        }
    }
}

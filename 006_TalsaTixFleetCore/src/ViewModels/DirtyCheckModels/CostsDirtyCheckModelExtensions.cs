/*
 * Builds a CostsDirtyCheckModel from the cost entry form's current values. BaseDirtyCheckModel
 * hashes the snapshot's JSON together with its type name, so two snapshots of unchanged fields
 * give equal hashes, and an edit to any of these eight values changes the hash.
 */
using System;
using TalsaTix.Fleet.Core.ViewModels.Favourites.Transactions;

namespace TalsaTix.Fleet.Core.ViewModels.DirtyCheckModels
{
    public static class CostsDirtyCheckModelExtensions
    {
        /// <summary>
        /// Snapshot of the cost entry form as the user fills it in.
        /// </summary>
        public static CostsDirtyCheckModel CreateCheckModel(this CostsViewModel costsViewModel)
        {
            // Only the currency code is kept, so a null TransactionCurrency gives a null code. The
            // amount is kept as the raw text, so "10" and "10.0" hash differently.
            return new CostsDirtyCheckModel()
            {
                AssetName = costsViewModel.AssetName,
                DateSet = costsViewModel.DateSet,
                TransactionDate = costsViewModel.TransactionDate,
                TransactionTime = costsViewModel.TransactionTime,
                Comments = costsViewModel.Comments,
                TransactionAmount = costsViewModel.TransactionAmount,
                TransactionCurrencyCode = costsViewModel.TransactionCurrency?.CurrencyCode,
                TransactionType = costsViewModel.TransactionType
            };
        }

        [Serializable]
        public class CostsDirtyCheckModel : BaseDirtyCheckModel
        {
            public string AssetName { get; set; }
            public bool DateSet { get; set; }
            public DateTimeOffset TransactionDate { get; set; }
            public DateTimeOffset TransactionTime { get; set; }
            public string Comments { get; set; }
            public string TransactionAmount { get; set; }
            public string TransactionCurrencyCode { get; set; }
            public string TransactionType { get; set; }
        }
    }
}
